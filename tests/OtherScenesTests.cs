using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The album, serial-code, movie and settings scenes, played by one user whose first story is at 100 %.</summary>
public class OtherScenesTests : IClassFixture<OtherScenesTests.LovedUser>
{
	public class LovedUser
	{
		public readonly string Name = Play.Unique("mlove"), Data;

		// The love comes through the server's own rule for a quiz answer (which unlocks the volumes), as talks would
		// bring it; then the tutorial is cleared as its last step does, and the device syncs.
		public LovedUser()
		{
			Data = Play.NewUser(Name);
			string auth = "user_id=" + Db(Data, "SELECT user_id FROM tr_users") + "&token=" + Db(Data, "SELECT token_value FROM tr_user_token");
			using (var http = new HttpClient())
			{
				for (int i = 0; i < 100 && !Post(http, "Users/updateLoveRatio", auth + "&serif_type=2&serif_id=QZ01&position=1").Contains("<love_ratio>100<"); i++) { }
				Post(http, "Users/clearTutorial", auth);
			}
			Play.Run(Data, "wait 3");
		}

		static string Post(HttpClient http, string api, string form)
		{
			var body = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
			return http.PostAsync(Play.Url + "api/" + api, body).Result.Content.ReadAsStringAsync().Result;
		}
	}

	readonly LovedUser user;
	public OtherScenesTests(LovedUser user) { this.user = user; }

	static string Db(string data, string sql) { return System.Convert.ToString(Play.Local(data, sql)); }

	string[] Screens(params string[] commands) { return Play.Run(user.Data, commands).Split("== screen: ").Skip(1).ToArray(); }

	const string Third = "label \"第三章「秋の手紙」\" (32,1023,";

	[Fact]
	public void AlbumShowsUnlockedVolumesScrollsAndSetsTheNextStory()
	{
		string[] s = Screens("wait 3", "scene 4-AlbumScene", "wait 2", "screen", "drag 320 536 0 300", "wait 1", "screen",
			"click 5", "screen", "click 6", "click 4", "screen", "click 7", "wait 1", "tap AlbumScript/buttonBack", "wait 2", "screen");
		// The first story's four volumes are buttons; the later stories' volumes stay locked, and only they have a set button.
		Assert.Contains("进行度: 100%", s[0]);
		Assert.Equal(6, Regex.Matches(s[0], @"\] button").Count);
		Assert.Contains("[3] button \"\" (334,480,", s[0]);
		Assert.Contains(Third, s[0]);
		Assert.Contains("texture \"bg_gray_transp\"", s[0]);
		Assert.DoesNotContain(Third, s[1]);
		Assert.Contains("label \"第三章「秋の手紙」\"", s[1]);
		// The third story needs the second at 100 % first; the second can be set.
		Assert.Contains(@"第二章「夏の約束」\n需先通过。", s[2]);
		Assert.Contains(@"第二章「夏の約束」\n亲密度 0% \n要变更吗?", s[3]);
		Assert.StartsWith("2-MainScene", s[4]);
		Assert.Contains("txtLovePercent  \"0", s[4]);
		Assert.DoesNotContain("popUpSetStory open", s[4]);
		Assert.Equal("ST02", Db(user.Data, "SELECT story_id FROM tr_users"));
	}

	[Fact]
	public void AnUnlockedVolumeIsDownloadedPlayedAndPlayedAgainFromTheFileThere()
	{
		string output = Play.Run(user.Data, "wait 3", "scene 4-AlbumScene", "wait 2", "click 0", "wait 6", "click 0", "wait 1", "screen");
		System.DateTime end = System.DateTime.Now;
		Assert.Contains("== screen: 4-AlbumScene", output);
		string[] played = Regex.Matches(output, "movie: file://(.+)\n").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(2, played.Length);
		string file = played[1];
		Assert.Equal(file, played[0]);
		Assert.Equal(user.Data, Path.GetDirectoryName(file));
		Assert.Contains("ftyp", File.ReadAllText(file));
		// The second time the server has nothing newer: the file written for the first play, 6 s before, is played.
		Assert.True(File.GetLastWriteTime(file) < end.AddSeconds(-4));
	}

	[Fact]
	public void WithoutTheServerTheAlbumAndTheMovieShowTheirRetryPopups()
	{
		string output = Play.RunAt("http://127.0.0.1:1/", user.Data, "scene 4-AlbumScene", "wait 1", "screen", "scene 6-MovieScene", "wait 1", "click 0", "wait 1", "screen");
		string[] s = output.Split("== screen: ").Skip(1).ToArray();
		Assert.Contains("texture \"texturePopup\"", s[0]);
		Assert.Contains("texture \"textnetwork\"", s[0]);
		Assert.Contains("[0] button", s[0]);
		Assert.DoesNotContain("进行度", s[0]);
		// The retry asks again and the popup stays; nothing is played.
		Assert.StartsWith("6-MovieScene", s[1]);
		Assert.Contains("[0] button", s[1]);
		Assert.DoesNotContain("label", s[1]);
		Assert.Contains("texture \"textnetwork\"", s[1]);
		Assert.DoesNotContain("movie: ", output);
	}

	[Fact]
	public void AFailedVideoDownloadShowsTheErrorPopupWhoseOkRetries()
	{
		bool down = true;
		MovieScript.movieName = "1-A.mp4";
		MovieScript.lastScene = "4-AlbumScene";
		string[] s = Play.RunDropping(t => down && t.Contains("/videos/"), user.Data, l => down = false,
			"wait 3", "scene 6-MovieScene", "wait 2", "screen", "# the videos are back", "click 0", "wait 3", "screen").Split("== screen: ");
		Assert.StartsWith("6-MovieScene", s[1]);
		Assert.Contains("texture \"textnetwork\"", s[1]);
		Assert.DoesNotContain("movie: ", s[0]);
		// The OK asks again, and the second download is played.
		Assert.Contains("movie: file://" + Path.Combine(user.Data, "1-A.mp4") + "\n", s[1]);
		Assert.StartsWith("4-AlbumScene", s[2]);
	}

	[Fact]
	public void SerialCodeGivesCoinsOnceAndRefusesEmptyOrUsedCodes()
	{
		int coin = int.Parse(Db(user.Data, "SELECT coin FROM tr_users"));
		string[] code(string c) => new[] { "tap SeriaCodeScript/textField", "type " + c, "tap SeriaCodeScript/buttonSubmit", "wait 2", "screen",
			"tap SeriaCodeScript/popupError/buttonClosePopupError", "wait 1" };
		string[] s = Screens(new[] { "wait 3", "scene 5-SeriaCodeScene", "wait 1", "tap SeriaCodeScript/buttonSubmit", "wait 1", "screen",
			"tap SeriaCodeScript/popupError/buttonClosePopupError", "wait 1" }.Concat(code("USED0001")).Concat(code("GIFT0002")).ToArray());
		Assert.Contains("[popup] SeriaCodeScript/popupError open", s[0]);
		Assert.Contains("[popup] SeriaCodeScript/popupError open", s[1]);
		Assert.Contains("[popup] SeriaCodeScript/popupSuccess open", s[2]);
		Assert.DoesNotContain("popupError", s[2]);
		Assert.Equal(coin + 10, int.Parse(Db(user.Data, "SELECT coin FROM tr_users")));
	}

	[Fact]
	public void SettingsShowTheLoginAndOpenHelpMailAndSerialCode()
	{
		string[] s = Screens("wait 3", "scene 7-SettingScene", "wait 1", "screen",
			"tap SettingScript/helpBtn", "tap SettingScript/mailBtn", "tap SettingScript/serialBtn", "wait 1", "screen");
		Assert.Contains("userNameTxt  \"" + user.Name + "\"", s[0]);
		Assert.Contains("passTxt  \"abcd1234\"", s[0]);
		Assert.Contains("\nurl: http://help.example/help.html\n", s[0]);
		Assert.Contains("\nmail: info@support.example\n", s[0]);
		Assert.StartsWith("5-SeriaCodeScene", s[1]);
	}
}
