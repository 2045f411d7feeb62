using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class TopSceneTests
{
	const string Reg = "TopScript/groupRegister/", Res = "TopScript/groupRestore/";

	// The screens a session printed, in order.
	static string[] Screens(string output) { return output.Split("== screen: ")[1..]; }

	[Fact]
	public void MasterSyncReachesTheMenuWithTheTablesDownloaded()
	{
		string data = Play.NewData();
		string screen = Play.Run(data, "wait 4", "screen");
		Assert.Contains("TopScript/menuSelect/buttonRegister", screen);
		Assert.DoesNotContain("PopupNetwork open", screen);
		Assert.Equal(12L, Play.Local(data, "SELECT count(*) FROM mt_story_volums", "master.sqlite"));
		Assert.True(File.Exists(Path.Combine(data, "images/story/st03_vl04.png")));
		Assert.NotEmpty(Directory.GetFiles(Path.Combine(data, "voice"), "*.wav", SearchOption.AllDirectories));
	}

	[Fact]
	public void RegisterChecksNameAndPasswordThenTapStartOpensTheMainScene()
	{
		string name = Play.Unique("reg");
		string[] s = Screens(Play.Run(Play.NewData(), "wait 4",
			"tap TopScript/menuSelect/buttonRegister",
			"tap " + Reg + "groupNameEnter/buttonNameEnterConfirm", "screen",
			"tap " + Reg + "groupNameEnter/inputFieldName", "type ab😀", "tap " + Reg + "groupNameEnter/buttonNameEnterConfirm", "screen",
			"tap " + Reg + "groupNameEnter/inputFieldName", "type " + name, "tap " + Reg + "groupNameEnter/buttonNameEnterConfirm",
			"tap " + Reg + "groupNameConfirm/buttonNameConfirmOK", "tap " + Reg + "groupNameComplete/buttonNameCompleteConfirm",
			"tap " + Reg + "groupPWEnter/inputFieldPassword", "type abc", "tap " + Reg + "groupPWEnter/buttonPWEnterOK", "screen",
			"tap " + Reg + "groupPWEnter/inputFieldPassword", "type abc_12", "tap " + Reg + "groupPWEnter/buttonPWEnterOK", "screen",
			"tap " + Reg + "groupPWEnter/inputFieldPassword", "type abcd1234", "tap " + Reg + "groupPWEnter/buttonPWEnterOK",
			"tap " + Reg + "groupPWConfirm/buttonPWConfirmOK", "tap " + Reg + "groupPWComplete/buttonPWCompleteConfirm",
			"wait 3", "screen", "tap TopScript/buttonTapStart", "wait 2", "screen"));
		Assert.Contains("groupNameEnter/nameInvalid", s[0]);
		Assert.Contains("groupNameEnter/nameInvalid", s[1]);
		Assert.Contains("groupPWEnter/pwTooShort", s[2]);
		Assert.Contains("groupPWEnter/pwErrorAlphabet", s[3]);
		Assert.DoesNotContain("pwTooShort", s[3]);
		Assert.Contains("TopScript/buttonTapStart", s[4]);
		Assert.StartsWith("2-MainScene", s[5]);
		Assert.Contains("MainScript/viewMain/talk/button_Talk", s[5]);
	}

	[Fact]
	public void ReturningDeviceGetsTapToStartWithoutTheMenu()
	{
		string data = Play.NewUser(Play.Unique("back"));
		File.Delete(Path.Combine(data, "user.sqlite"));
		string screen = Play.Run(data, "wait 4", "screen");
		Assert.Contains("TopScript/buttonTapStart", screen);
		Assert.DoesNotContain("TopScript/menuSelect", screen);
		Assert.True(File.Exists(Path.Combine(data, "user.sqlite")));
	}

	[Fact]
	public void RestoreFromAnotherDeviceAfterAWrongPassword()
	{
		string name = Play.Unique("res"), data = Play.NewData();
		Play.NewUser(name);
		string[] s = Screens(Play.Run(data, Play.Registering(name, "abcd1234", "screen",
			"tap " + Reg + "groupNameEnter/buttonNameEnterCancel",
			"tap TopScript/menuSelect/buttonRestore",
			"tap " + Res + "groupEnter/textUsername", "type " + name,
			"tap " + Res + "groupEnter/textPassword", "type wrong99",
			"tap " + Res + "groupEnter/buttonEnterOK", "tap " + Res + "groupConfirm/buttonConfirmOK", "wait 2", "screen",
			"tap " + Res + "groupError/buttonErrorOK",
			"tap " + Res + "groupEnter/textUsername", "type " + name,
			"tap " + Res + "groupEnter/textPassword", "type abcd1234",
			"tap " + Res + "groupEnter/buttonEnterOK", "tap " + Res + "groupConfirm/buttonConfirmOK", "wait 3", "screen",
			"tap " + Res + "groupComplete/buttonCompleteOK", "screen")));
		Assert.Contains("groupNameEnter/nameExisted", s[0]);
		Assert.Contains(Res + "groupError/buttonErrorOK", s[1]);
		Assert.Contains(Res + "groupComplete/buttonCompleteOK", s[2]);
		Assert.Contains("TopScript/buttonTapStart", s[3]);
		Assert.Equal(name, Play.Local(data, "SELECT login_id FROM tr_users"));
	}

	[Fact]
	public void NetworkPopupRetriesTheSyncAndShowsOnAFailedRegister()
	{
		// A loopback port passing requests to the server, but dropping the first master check and every register.
		int back = new Uri(Play.Url).Port, checks = 0;
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		new Thread(() => {
			try {
				for (;;) {
					TcpClient c = listener.AcceptTcpClient(), s = new TcpClient("127.0.0.1", back);
					s.GetStream().CopyToAsync(c.GetStream());
					new Thread(() => {
						var b = new byte[1 << 16];
						try {
							for (int n; (n = c.GetStream().Read(b)) > 0; ) {
								string t = Encoding.ASCII.GetString(b, 0, n);
								if (t.Contains("Users/register") || t.Contains("checkMasterTablesModify") && checks++ == 0) break;
								s.GetStream().Write(b, 0, n);
							}
						} catch (Exception) { }
						c.Close();
						s.Close();
					}) { IsBackground = true }.Start();
				}
			} catch (Exception) { }
		}) { IsBackground = true }.Start();
		string output;
		try {
			output = Play.RunAt("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/", Play.NewData(),
				new[] { "wait 3", "screen", "tap PopupNetwork/buttonOK", "wait 5", "screen" }.Concat(Play.Registering(Play.Unique("net"), "abcd1234", "screen")).ToArray());
		} finally {
			listener.Stop();
		}
		string[] screens = Screens(output);
		Assert.Contains("[popup] PopupNetwork open", screens[0]);
		Assert.Contains("通信エラー", screens[0]);
		Assert.DoesNotContain("TopScript/menuSelect", screens[0]);
		Assert.Contains("TopScript/menuSelect/buttonRegister", screens[1]);
		Assert.DoesNotContain("PopupNetwork open", screens[1]);
		Assert.Contains("[popup] PopupNetwork open", screens[2]);
		Assert.Contains(Reg + "groupPWComplete", screens[2]);
		Assert.DoesNotContain("buttonTapStart", screens[2]);
	}
}
