/*
 * Top-scene sessions covering the master sync, registration, restore, a returning device, network
 * failures, and a direct run of the two downloaders. Screens drops the output before the first
 * screen, so screens[0] is the first screen, unlike ShopSceneTests, where s[0] holds the earlier
 * output. Besides the screen dumps, the tests check the local sqlite files through Play.Local and
 * the files written under the data folder made by Play.NewData or Play.NewUser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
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
		// The same sync fills master.sqlite with 12 volume rows and writes story images and voice
		// files.
		Assert.Equal(12L, Play.Local(data, "SELECT count(*) FROM mt_story_volums", "master.sqlite"));
		Assert.True(File.Exists(Path.Combine(data, "images/story/st03_vl04.png")));
		Assert.NotEmpty(Directory.GetFiles(Path.Combine(data, "voice"), "*.wav", SearchOption.AllDirectories));
	}

	[Fact]
	public void DownloadsStopWhenToldAndZipsGoOnAfterAStallSkipWhatIsUpToDateAndReportACorruptOne()
	{
		string data = Play.NewData();
		Engine.Reset(data);
		MonoBehaviour top = new GameObject("Top").AddComponent<MonoBehaviour>();
		var files = new ListFileDownload();
		files.Add(new DownloadItem { link = Play.Url + "resource/uploads/img/s.png" });
		var downloader = new FileDownloader(data, files, null);
		downloader.StartDownload(top);
		// Stopping right after the start means the image is never written, as the last assert
		// checks.
		downloader.StopDownload();
		// A zip server: the first request stalls, the next gets the zip, the last bytes that are no zip.
		var zip = new MemoryStream();
		// leaveOpen is true so the MemoryStream can still give ToArray after the archive is
		// disposed. The only entry is an empty z/a.txt.
		using (var z = new ZipArchive(zip, ZipArchiveMode.Create, true)) z.CreateEntry("z/a.txt");
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		var held = new List<TcpClient>();
		new Thread(() => {
			try {
				// The connections are served in order. The first is accepted and never answered,
				// the second gets the zip, and the third gets three bytes that are no zip. Every
				// client is kept in held and is never closed by the thread.
				foreach (byte[] r in new[] { null, zip.ToArray(), new byte[] { 1, 2, 3 } }) {
					TcpClient c = l.AcceptTcpClient();
					held.Add(c);
					if (r == null) continue;
					c.GetStream().Read(new byte[8192]);
					// The reply is sent only after one read of the request, and it sets
					// Content-Length and Connection: close.
					c.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + r.Length + "\r\nConnection: close\r\n\r\n").Concat(r).ToArray());
				}
			} catch (Exception) { }
		}) { IsBackground = true }.Start();
		// Both types are reached by reflection from the assembly that holds TopScript. An entry is
		// built from a URL and a saved time string.
		Type unzip = typeof(TopScript).Assembly.GetType("UnZipUtils"), entry = unzip.Assembly.GetType("ZipDownloadEntry");
		var got = new List<float>();
		Action<string> start = time => {
			var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entry));
			list.Add(Activator.CreateInstance(entry, "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/m.zip", time));
			// Progress values are added to got as they come, and completion adds -1.
			unzip.GetMethod("StartDownloadAndUnzip").Invoke(Activator.CreateInstance(unzip, new object[] { top }), new object[] { list, data + "/", (Action<float>)(p => got.Add(p)), (Action)(() => got.Add(-1)) });
		};
		// Running game time fast lets the stall cutoff trip within the 1000 frames.
		Engine.FixedDelta = 5;
		try {
			// The stall is cut off after 15 minutes without progress.
			start("2015-03-01 10:00:00");
			for (int i = 0; i < 1000 && !got.Contains(-1); i++) { Engine.Frame(); Thread.Sleep(10); }
			// After the cutoff the retry gets the zip, so the last two reports are 1 then -1, and
			// the file has been unzipped.
			Assert.Equal(new float[] { 1, -1 }, got.Skip(got.Count - 2));
			Assert.True(File.Exists(Path.Combine(data, "z", "a.txt")));
			got.Clear();
			start("2015-03-01 10:00:00");
			// With the same time as before, the zip counts as up to date, and 1 and -1 come back
			// at once without a single frame being run.
			Assert.Equal(new float[] { 1, -1 }, got);
			got.Clear();
			// A newer time fetches again and gets the three bytes, so the reports end with 0 then
			// -1.
			start("2015-03-02 10:00:00");
			for (int i = 0; i < 300 && !got.Contains(-1); i++) { Engine.Frame(); Thread.Sleep(10); }
			Assert.Equal(new float[] { 0, -1 }, got.Skip(got.Count - 2));
		} finally {
			Engine.FixedDelta = 0;
			l.Stop();
		}
		Assert.False(File.Exists(Path.Combine(data, "img", "s.png")));
	}

	[Fact]
	public void RegisterChecksNameAndPasswordThenTapStartOpensTheMainScene()
	{
		string name = Play.Unique("reg");
		// Screens: an empty name, an emoji name, "abc", "abc_12", the start button after
		// registering, and the main scene.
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
		// "abc_12" has six characters and is not too short, so only the alphabet error shows.
		Assert.DoesNotContain("pwTooShort", s[3]);
		Assert.Contains("TopScript/buttonTapStart", s[4]);
		Assert.StartsWith("2-MainScene", s[5]);
		Assert.Contains("MainScript/viewMain/talk/button_Talk", s[5]);
	}

	[Fact]
	public void ReturningDeviceGetsTapToStartWithoutTheMenu()
	{
		string data = Play.NewUser(Play.Unique("back"));
		// The user is still registered on the server, so with user.sqlite deleted the device goes
		// straight to tap-to-start and the file is written again.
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
		// This registers the name from another data folder, so the name is already taken on the
		// device under test.
		Play.NewUser(name);
		string[] s = Screens(Play.Run(data, Play.Registering(name, "abcd1234", "screen",
			"tap " + Reg + "groupNameEnter/inputFieldName", "type", "tap " + Reg + "groupNameEnter/buttonNameEnterConfirm", "screen",
			"tap " + Reg + "groupNameEnter/buttonNameEnterCancel",
			"tap TopScript/menuSelect/buttonRestore",
			"tap " + Res + "groupEnter/textUsername", "type " + name,
			"tap " + Res + "groupEnter/textPassword", "type wrong99",
			"tap " + Res + "groupEnter/buttonEnterOK", "tap " + Res + "groupConfirm/buttonConfirmOK", "wait 2", "screen",
			"tap " + Res + "groupError/buttonErrorOK",
			"tap " + Res + "groupEnter/textUsername", "type " + name,
			"tap " + Res + "groupEnter/textPassword", "type abcd1234",
			// The name's keyboard still open when the password is tapped: the password keeps its own text.
			"tap " + Res + "groupEnter/textUsername", "tap " + Res + "groupEnter/textPassword",
			"tap " + Res + "groupEnter/buttonEnterOK", "tap " + Res + "groupConfirm/buttonConfirmOK", "wait 3", "screen",
			"tap " + Res + "groupComplete/buttonCompleteOK", "screen")));
		// The name taken from the other folder is rejected as existing.
		Assert.Contains("groupNameEnter/nameExisted", s[0]);
		// The next confirm clears it: an empty name is only invalid.
		Assert.Contains("groupNameEnter/nameInvalid", s[1]);
		Assert.DoesNotContain("nameExisted", s[1]);
		Assert.Contains(Res + "groupError/buttonErrorOK", s[2]);
		Assert.Contains(Res + "groupComplete/buttonCompleteOK", s[3]);
		Assert.Contains("TopScript/buttonTapStart", s[4]);
		// The restored local user row holds the name.
		Assert.Equal(name, Play.Local(data, "SELECT login_id FROM tr_users"));
	}

	[Fact]
	public void NetworkPopupRetriesTheSyncAndShowsOnAFailedRegister()
	{
		// The server behind a loopback port that drops the first master check and every register.
		int checks = 0, called = 0;
		// Then each popup shown with a callback and closed, and shown again without one and closed.
		Action<string> step = l => {
			PopupGUINetwork gui = GameObject.Find("Gui").GetComponent<PopupGUINetwork>();
			if (l == "# with") { PopupNetwork.popup.ShowPopup(StatusCode.Failed, () => called++); gui.ShowPopupGUI(() => called++); }
			else { PopupNetwork.popup.ShowPopup("plain"); gui.ShowPopupGUI(); }
		};
		// Because && binds tighter than ||, every register request is dropped, while checks rises
		// only on master-check requests, so only the first of those (checks 0) is dropped.
		string output = Play.RunDropping(t => t.Contains("Users/register") || t.Contains("checkMasterTablesModify") && checks++ == 0, Play.NewData(), step,
			new[] { "wait 3", "screen", "tap PopupNetwork/buttonOK", "wait 5", "screen" }.Concat(Play.Registering(Play.Unique("net"), "abcd1234", "screen",
			"add Gui PopupGUINetwork", "wait 0.1", "# with", "wait 1", "tap PopupNetwork/buttonOK", "click 0", "wait 1",
			"# without", "wait 1", "tap PopupNetwork/buttonOK", "click 0", "wait 1")).ToArray());
		string[] screens = Screens(output);
		// The dropped first check opens the error popup before the menu appears. Pressing OK
		// retries the sync, which now succeeds, so screens[1] shows the menu and no popup.
		Assert.Contains("[popup] PopupNetwork open", screens[0]);
		Assert.Contains("通信エラー", screens[0]);
		Assert.DoesNotContain("TopScript/menuSelect", screens[0]);
		Assert.Contains("TopScript/menuSelect/buttonRegister", screens[1]);
		Assert.DoesNotContain("PopupNetwork open", screens[1]);
		// The dropped register leaves the password-complete group on screen with the popup over
		// it, and tap-to-start never appears.
		Assert.Contains("[popup] PopupNetwork open", screens[2]);
		Assert.Contains(Reg + "groupPWComplete", screens[2]);
		Assert.DoesNotContain("buttonTapStart", screens[2]);
		// The "# with" step shows both popups with callbacks, and closing them adds 1 each. The "#
		// without" step shows them without callbacks, so the count stays at 2.
		Assert.Equal(2, called);
		// A device whose id reads empty is refused by the device check: the error popup shows.
		string none = Play.NewData();
		// The device id file holds an empty string.
		File.WriteAllText(Path.Combine(none, "device_id.txt"), "");
		Assert.Contains("[popup] PopupNetwork open", Play.Run(none, "wait 4", "screen"));
	}
}
