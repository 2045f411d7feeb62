using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The main scene's news, tutorial, resume, navigation and sound, played through the Player.</summary>
public class MainSceneMoreTests : IClassFixture<MainSceneMoreTests.User>
{
	public class User
	{
		public readonly string Name = Play.Unique("kmain"), Data;
		public User() { Data = Play.NewUser(Name); }
	}

	readonly User user;
	public MainSceneMoreTests(User user) { this.user = user; }


	static object Server(string sql, params object[] a) { return Play.Server(sql, a); }

	// A session of the user past the tutorial from the title to the main screen, then the commands: what was printed
	// before the first screen, then each screen with what followed it.
	string[] Main(params string[] then) { return Main(null, then); }

	string[] Main(Action<string> step, params string[] then)
	{
		Server("UPDATE tr_users SET tutorial=1, story_id='ST01', ap=5 WHERE login_id=$1", user.Name);
		return Play.Run(user.Data, step, new[] { "wait 4", "tap TopScript/buttonTapStart", "wait 3" }.Concat(then).ToArray()).Split("== screen: ");
	}

	[Fact]
	public void NewsShowsTheEventsWithTheirBannersOnArrivalClosesAndOpensFromItsButton()
	{
		string shop = "tap MainScript/viewMain/buttonShop";
		string[] s;
		try {
			// Two new events are published while the game runs; the resume's master check brings them and their banners.
			s = Main(l => { Server("INSERT INTO mt_news_event(id, title, description, image, url, date_from, date_to) VALUES " +
					"(3, 't3', 'event three', 'news03.png', '', '2024-06-01 00:00:00', '2099-12-31 23:59:59'), (4, 't4', 'event four', 'news04.png', '', '2024-07-01 00:00:00', '2099-12-31 23:59:59')");
					Play.NewMasters(); },
				"screen", shop, "wait 1", "screen", "click 0", "screen", "tap ManagerNews/buttonNews", "wait 1", "screen",
				"click 0", shop, "wait 1", "screen", "tap ShopScript/buttonBack", "wait 1", "# new events", "pause", "resume", "wait 4",
				"tap ManagerNews/buttonNews", "wait 1", "drag 320 500 0 2000", "wait 1", "screen", "click 0", "tap MainScript/viewMain/talk/button_Talk", "wait 1", "screen");
		} finally {
			Server("DELETE FROM mt_news_event WHERE id > 2");
		}
		for (int id = 1; id <= 2; id++)
			Assert.Contains("label \"" + Server("SELECT description FROM mt_news_event WHERE id=$1", id) + "\"", s[1]);
		// Each event's banner, read from persistent data, is drawn once all have loaded.
		Assert.Equal(2, s[1].Split("texture \"\" (").Length - 1);
		// The open news covers the scene's buttons; closed, it lets the shop open.
		Assert.StartsWith("2-MainScene", s[2]);
		Assert.Contains("ManagerNews/news\n", s[2]);
		Assert.DoesNotContain("texture \"bg\"", s[3]);
		Assert.DoesNotContain("ManagerNews/news\n", s[3]);
		Assert.Contains("texture \"bg\"", s[4]);
		Assert.StartsWith("3-ShopScene", s[5]);
		// After the resume all four events are listed with their banners, and the list scrolls until the last banner
		// is whole inside the view (the bg is drawn 1.1 times as high); closed, it lets the talk spend an AP.
		Assert.Contains("Done downloading ... " + Path.Combine(user.Data, "images/event/news04.png"), s[5]);
		foreach (string d in new[] { "event three", "event four" }) Assert.Contains("label \"" + d + "\"", s[6]);
		var banners = Regex.Matches(s[6], @"texture """" \(\d+,(-?\d+),\d+,(\d+)\)");
		Match bg = Regex.Match(s[6], @"texture ""bg"" \(\d+,(\d+),\d+,(\d+)\)");
		Assert.Equal(4, banners.Count);
		Assert.True(int.Parse(banners[3].Groups[1].Value) + int.Parse(banners[3].Groups[2].Value) <= int.Parse(bg.Groups[1].Value) + int.Parse(bg.Groups[2].Value) / 1.1);
		Assert.Contains("[0] button", s[6]);
		Assert.Contains("MainScript/ap/labelAP  \"4\"", s[7]);
		Assert.DoesNotContain("texture \"bg\"", s[7]);
		Assert.DoesNotContain("Exception", string.Join("", s));
	}

	[Fact]
	public void ANewUserIsLedThroughTheTutorialToItsEnd()
	{
		string name = Play.Unique("ktut"), data = Play.NewData();
		// Panel numbers are taps; "w" waits (for the ghosts' slides, the voice, the reach animation, the movie), "q" answers
		// the quiz, "s" looks at the screen, "n" taps the news button (shown from the start), "c" closes the news.
		var steps = "s n 1 2 3 4 5 7 8 w1 9 10 11 q w1 13 14 15 w3 16 w1 17 18 w3.5 19 20 21 w1.5 22 w4 24 w2.5 25 26 27 28 w2.5 29 30 w2.5 31 32 33 34 s 35 w2 s c w1 s"
			.Split(' ').Select(c => c == "s" ? "screen" : c == "q" ? "tap MainScript/viewQuiz/buttonOptions0" : c == "n" ? "tap ManagerNews/buttonNews" : c == "c" ? "click 0"
				: c[0] == 'w' ? "wait " + c.Substring(1) : "tap TutorialScript/tutorial" + c);
		string[] s = Play.Run(data, Play.Registering(name, "abcd1234", new[] { "tap TopScript/buttonTapStart", "wait 3" }.Concat(steps).ToArray())).Split("== screen: ");
		Assert.Contains("TutorialScript/tutorial1/texttutorial1", s[1]);
		Assert.Contains("TutorialScript/tutorial35/texttutorial35", s[2]);
		// The coin number shows again from panel 30 on, and after the tutorial.
		Assert.Contains("MainScript/coin/txtCoinNumber  \"5\"", s[2]);
		// The tutorial's story movie was played on the way.
		Assert.Single(Regex.Matches(string.Join("", s), "movie: .*/1-A.mp4\n"));
		// The end: the server cleared it, the flag is kept, the panels are gone and the news opens.
		Assert.Equal(1L, Server("SELECT tutorial FROM tr_users WHERE login_id=$1", name));
		Assert.Contains("tutorial35\t1", File.ReadAllText(Path.Combine(data, "playerprefs.txt")));
		Assert.DoesNotContain("TutorialScript", s[3]);
		Assert.Contains("ManagerNews/news\n", s[3]);
		Assert.Contains("MainScript/ap/labelAP  \"5\"", s[3]);
		Assert.Contains("MainScript/coin/txtCoinNumber  \"5\"", s[3]);
		// Its close button closes it at once.
		Assert.DoesNotContain("ManagerNews/news\n", s[4]);
	}

	[Fact]
	public void ResumingRechecksTheMasterDownloadsAndReloadsTheSceneButNotInTheShop()
	{
		string[] s = Main("click 0", "tap MainScript/viewMain/buttonHeart", "wait 1", "screen", "pause", "resume", "wait 2", "screen",
			"tap MainScript/viewMain/buttonShop", "wait 1", "pause", "resume", "wait 2", "screen");
		Assert.Contains("[popup] ViewMainStorySet/popUpChangeStory open", s[1]);
		Assert.Contains("pass dl zip", s[1]);
		Assert.Contains("Done downloading", s[1]);
		Assert.StartsWith("2-MainScene", s[2]);
		Assert.DoesNotContain("popUpChangeStory open", s[2]);
		Assert.DoesNotContain("pass dl zip", s[2]);
		Assert.StartsWith("3-ShopScene", s[3]);
	}

	[Fact]
	public void ButtonsLeadToEachSceneAndBackAndTheOfferWallOpens()
	{
		// A movie the server lacks keeps the movie scene up, where its back button is.
		MovieScript.movieName = "none.mp4";
		string[] s = Main("click 0", "tap MainScript/viewMain/buttonAppDriver", "tap MainScript/viewMain/buttonShop", "wait 1", "screen",
			"tap ShopScript/buttonBack", "wait 1", "tap MainScript/viewMain/buttonAlbum", "wait 2", "screen",
			"tap AlbumScript/buttonBack", "wait 1", "tap MainScript/viewMain/buttonSetting", "wait 1", "screen",
			"tap SettingScript/buttonBack", "wait 1", "tap MainScript/viewMain/buttonSerialCode", "wait 1", "screen",
			"tap SeriaCodeScript/buttonBack", "wait 1", "add MainScript/viewMain/buttonMovie SpriteButton+GoMovie",
			"tap MainScript/viewMain/buttonMovie", "wait 1", "screen", "tap MovieScript/buttonBack", "wait 2", "screen",
			"tap AlbumScript/buttonBack", "wait 1", "screen");
		Assert.Contains("AppDriver offer wall opened for user " + Server("SELECT user_id FROM tr_users WHERE login_id=$1", user.Name) + "\n", s[0]);
		string[] scenes = { "3-ShopScene", "4-AlbumScene", "7-SettingScene", "5-SeriaCodeScene", "6-MovieScene", "4-AlbumScene", "2-MainScene" };
		for (int i = 0; i < scenes.Length; i++) Assert.StartsWith(scenes[i], s[i + 1]);
		// The news button is hidden outside the main scene.
		Assert.DoesNotContain("ManagerNews/buttonNews", s[1]);
		Assert.Contains("ManagerNews/buttonNews", s[7]);
	}

	[Fact]
	public void MusicAndSoundsPlayForTheTitleTapsVoicesAndTheStoryEvent()
	{
		object ratio = Server("SELECT ratio_serif_quizz FROM mt_settings");
		Server("UPDATE mt_settings SET ratio_serif_quizz=0; UPDATE tr_user_stories SET love_ratio=24.5 WHERE story_id='ST01' AND user_id=(SELECT user_id FROM tr_users WHERE login_id=$1)", user.Name);
		string[] s;
		bool playing = false;
		try {
			s = Main(l => playing = BackgroundController.shared.audio.isPlaying && BackgroundController.shared.audio.loop,
				"click 0", "tap MainScript/viewMain/talk/button_Talk", "wait 8", "screen", "# music");
		} finally {
			Server("UPDATE mt_settings SET ratio_serif_quizz=$1", ratio);
		}
		// The title music starts once.
		Assert.Single(Regex.Matches(s[0], "sound: BGMManager/BGM1 "));
		Assert.Contains("sound: BGMManager/SE \"SE\"", s[0]);
		// The line's voice from persistent data, the event's sound, and the new volume's music.
		Assert.Matches("sound: MainScript \"sn0\\d\"", s[0]);
		Assert.Contains("sound: BGMManager/SEAnimationDrama \"SEAnimationDrama\"", s[0]);
		string music = Path.GetFileNameWithoutExtension((string)Server("SELECT sound_link FROM mt_story_volums WHERE story_id='ST01' AND ratio=25"));
		Assert.Equal("sound: BackgroundController \"" + music + "\"", Regex.Match(s[0], "sound: BackgroundController .*").Value);
		// The music plays on the source, looping, not as a one-shot.
		Assert.True(playing);
	}
}
