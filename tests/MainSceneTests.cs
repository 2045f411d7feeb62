using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The main scene's talk, quiz, timers, story choice and story event, played by one user past the tutorial.</summary>
public class MainSceneTests : IClassFixture<MainSceneTests.User>
{
	public class User
	{
		public readonly string Name = Play.Unique("jmain"), Data;
		public readonly object Story;
		public User() { Data = Play.NewUser(Name); Story = Play.Server("SELECT story_id FROM tr_users WHERE login_id=$1", Name); }
	}

	readonly User user;
	public MainSceneTests(User user) { this.user = user; }


	// SQL on the server stand-in's own database (user state and master rows); $1 is the user's login id.
	object Server(string sql, params object[] a) { return Play.Server(sql, new[] { (object)user.Name }.Concat(a).ToArray()); }

	static string Ago(int seconds) { return DateTime.Now.AddSeconds(-seconds).ToString("yyyy-MM-dd HH:mm:ss"); }

	double Love(string story = "ST01")
	{
		return Convert.ToDouble(Server("SELECT love_ratio FROM tr_user_stories s JOIN tr_users u USING(user_id) WHERE login_id=$1 AND s.story_id=$2", story));
	}

	// A session of the user past the tutorial, in the first story at 25 % with its first volume and full AP, then in the
	// test's own state: what was printed before the first screen, then each screen. The quiz ratio is set in the master
	// for this session.
	string[] Main(int quiz, string[] then, string state = "", params object[] a)
	{
		object ratio = Server("SELECT ratio_serif_quizz FROM mt_settings");
		Server("UPDATE tr_users SET tutorial=1, story_id='ST01', ap=5, last_update_ap='', last_update_love='' WHERE login_id=$1;" +
			"DELETE FROM tr_user_volums" + Mine + ";" +
			"INSERT INTO tr_user_volums(user_id, volum_id, story_id) SELECT user_id, 'VL01', 'ST01' FROM tr_users WHERE login_id=$1;" +
			Ratio + "25" + Mine + ";" +
			"UPDATE mt_settings SET ratio_serif_quizz=$2", quiz);
		if (state != "") Server(state, a);
		try {
			return Play.RunDropping(t => cut && t.Contains("updateLoveRatio"), user.Data, l => cut = true, new[] { "wait 4", "tap TopScript/buttonTapStart", "wait 3", News }.Concat(then).ToArray()).Split("== screen: ");
		} finally {
			Server("UPDATE mt_settings SET ratio_serif_quizz=$2", ratio);
		}
	}

	// After the test's own step ("# ..."), the love updates are lost on the way to the server.
	bool cut;

	const string Ratio = "UPDATE tr_user_stories SET love_ratio=",
		Mine = " WHERE story_id='ST01' AND user_id=(SELECT user_id FROM tr_users WHERE login_id=$1)";
	// The news opens with the scene; its button closes it.
	const string News = "click 0", Talk = "tap MainScript/viewMain/talk/button_Talk";

	// The normal line whose voice was heard: its text, face pattern and love, from the master.
	object[] Line(string[] s)
	{
		string voice = Regex.Match(string.Join("", s), "sound: MainScript \"(\\w+)\"").Groups[1].Value;
		return new[] { "text", "pattern", "love" }
			.Select(c => Server("SELECT " + c + " FROM mt_serif_normal WHERE voice LIKE $2 || '.%'", voice)).ToArray();
	}

	[Fact]
	public void TalkSpendsApShowsALineWithItsFaceRaisesLoveAndWithNoApOpensTheShop()
	{
		// The line shows while its half-second voice plays: the screen is looked at several times.
		string[] s = Main(0, new[] { Talk }.Concat(Enumerable.Repeat(new[] { "screen", "wait 0.15" }, 6).SelectMany(c => c))
			.Concat(new[] { "wait 4", Talk, "wait 2", "screen" }).ToArray(), "UPDATE tr_users SET ap=1 WHERE login_id=$1");
		// A new user starts in the first story, so the first talk needs no choice.
		Assert.Equal("ST01", user.Story);
		object[] line = Line(s);
		double love = 25 + Convert.ToDouble(line[2]);
		Assert.Contains(s, x => x.Contains("MainScript/viewTalk\n") && x.Contains("label \"" + line[0] + "\"")
			&& x.Contains("MainScript/face" + line[1] + "\n"));
		Assert.Equal(love, Love());
		Assert.Contains("labelAP  \"0\"", s[7]);
		Assert.Contains("txtLovePercent  \"" + love.ToString("0.0"), s[7]);
		// Without the love-double time the gain shown is the single one, the line's own.
		Assert.Contains("goodAnswer  \"+" + line[2] + "%\"", s[7]);
		Assert.Contains("[popup] TalkShowShopSDK open", s[7]);
		Assert.Equal(0L, Server("SELECT ap FROM tr_users WHERE login_id=$1"));
	}

	[Fact]
	public void QuizShowsItsAnswersAndAGoodThenABadResultWithTheirLove()
	{
		string[] s = Main(100, new[] { Talk, "wait 1", "screen", "tap MainScript/viewQuiz/buttonOptions2", "wait 2", "screen",
			"wait 4", Talk, "wait 1", "tap MainScript/viewQuiz/buttonOptions0", "wait 2", "screen",
			"wait 4", Talk, "wait 1", "# the love update is lost", "tap MainScript/viewQuiz/buttonOptions1", "wait 4", "tap MainScript/viewMain/buttonHeart", "wait 1", "screen" });
		// Each button carries its answer; the first position (the best) is the last button.
		string best = Regex.Match(s[1], "buttonOptions2/label  \"(.+?)\"").Groups[1].Value;
		Assert.Equal(5L, Server("SELECT love FROM mt_serif_quizz_result WHERE text_choose=$2 AND position=1", best));
		Assert.Contains("[popup] MainScript/viewGoodChoice open", s[2]);
		Assert.Contains("goodAnswer  \"+5%\"", s[2]);
		Assert.Contains("[popup] MainScript/viewBadChoice open", s[3]);
		int bad = int.Parse(Regex.Match(s[3], "badAnswer  \"(-\\d+)%\"").Groups[1].Value);
		Assert.Equal(30 + bad, Love());
		// A failed update leaves the love that the game holds as it was.
		Assert.Contains("popUpChangeStory/loveRatio  \"" + Love().ToString("0.0") + "%\"", s[4]);
	}

	[Fact]
	public void TimersRecoverApFromServerTimeAndDoubleLoveWhileTheHeartLasts()
	{
		string[] s = Main(0, new[] { "screen", Talk, "wait 4", "screen" },
			"UPDATE tr_users SET ap=1, last_update_ap=$2, last_update_love=$3 WHERE login_id=$1", Ago(150), Ago(10));
		// Two whole minutes passed: two AP come back, and the counter shows the rest of the third.
		Assert.Contains("labelAP  \"3\"", s[1]);
		Assert.Matches("txtApTimeCounter  \"00:[0-5]\\d\"", s[1]);
		Assert.Contains("labelAP  \"2\"", s[2]);
		Assert.Contains("goodAnswer  \"+1%\"", s[2]);
		Assert.Equal(25 + 2 * Convert.ToDouble(Line(s)[2]), Love());
		Assert.Equal(2L, Server("SELECT ap FROM tr_users WHERE login_id=$1"));
	}

	[Fact]
	public void AUserWithoutAStoryChoosesOneInTheAlbumAndSeesItsLove()
	{
		// The first story is complete, so the album lets the second be set.
		string[] s = Main(0, new[] { "screen", "tap ViewMainStorySet/popUpSetStory/yesChangeStory", "wait 2", "click 1", "click 4", "wait 2",
			"tap AlbumScript/buttonBack", "wait 3", News, "tap MainScript/viewMain/buttonHeart", "wait 2", "screen" },
			"UPDATE tr_users SET story_id='' WHERE login_id=$1;" + Ratio + "100" + Mine);
		Assert.Contains("[popup] ViewMainStorySet/popUpSetStory open", s[1]);
		Assert.Equal("ST02", Server("SELECT story_id FROM tr_users WHERE login_id=$1"));
		Assert.StartsWith("2-MainScene", s[2]);
		Assert.Contains("txtLovePercent  \"" + Love("ST02").ToString("0.0"), s[2]);
		Assert.Contains("[popup] ViewMainStorySet/popUpChangeStory open", s[2]);
		Assert.Contains("popUpChangeStory/loveRatio  \"" + Love("ST02").ToString("0.0") + "%\"", s[2]);
		// With no volume unlocked yet the title is the first volume's.
		Assert.Contains("第1話\\n「出会い」", s[2]);
	}

	[Fact]
	public void ReachingHalfTheLoveUnlocksTheVolumeShowsItAndPlaysItsMovie()
	{
		string[] s = Main(0, new[] { Talk, "wait 1.9", "screen", "wait 6", "screen" }, Ratio + "49.5" + Mine);
		Assert.Contains("ShowVideoAnimation/text1mesh  \"第2話\"", s[1]);
		Assert.Contains("ShowVideoAnimation/text2mesh  \"「すれ違い」\"", s[1]);
		Assert.Contains("50%", Regex.Match(s[1], "text3mesh  \".*\"").Value);
		Assert.StartsWith("2-MainScene", s[2]);
		// The movie is played before the scene returns.
		string movie = Regex.Match(s[1], "\nmovie: file://(.+)\n").Groups[1].Value;
		Assert.Equal(Path.Combine(user.Data, (string)Server("SELECT movie_link FROM mt_story_volums WHERE story_id='ST01' AND ratio=50")), movie);
		Assert.Single(Regex.Matches(string.Join("", s), "movie: "));
		Assert.Equal(1L, Play.Local(user.Data, "SELECT count(*) FROM tr_user_volums WHERE volum_id='VL02' AND story_id='ST01'"));
	}

	[Fact]
	public void VolumesUnlockOneLevelPerCallAndTheLoveDoubleCountsDownFromTheHeart()
	{
		Offline();
		// Another story's volume holds the first id.
		ILocalData.UserDBQuery().excuteNonQuery("DELETE FROM tr_user_volums; INSERT INTO tr_user_volums VALUES (1, 0, 'VL01', 'ST99', 1, '', '')");
		// Each call unlocks at most the next volume, 25 love further on.
		Assert.Equal(0, VolumControl.getVolumByCurrentLove(24));
		Assert.Equal(new[] { 25, 50, 75, 0 }, Enumerable.Range(0, 4).Select(i => VolumControl.getVolumByCurrentLove(80)));
		Assert.Equal("VL03", VolumControl.getCurrentMaxVolumn());
		Assert.Single(ILocalData.UserDBQuery().excuteQuery("SELECT * FROM tr_user_volums WHERE story_id='ST99'").Rows);
		// The heart doubles love for 600 s from its use; no use, or an expired one, counts nothing.
		TR_USERS u = TopDataController.getUser();
		DateTime used = new DateTime(2024, 1, 1, 10, 0, 0);
		u.last_update_love = "NULL";
		Assert.Equal(0, TimeLove.CheckLoveDouble(used));
		u.last_update_love = "2024-01-01 10:00:00";
		Assert.Equal(500, TimeLove.CheckLoveDouble(used.AddSeconds(100)));
		Assert.True(TimeLove.CheckLoveDouble(used.AddSeconds(660)) < 0);
		Play.Fresh();
		TopDataController.ResetUserData();
	}

	[Fact]
	public void EachRollFrom0To99PicksTheLineWhoseRatioRangeHoldsIt()
	{
		Offline();
		var lines = ILocalData.MasterDBQuery().excuteQuery("SELECT * FROM mt_serif_normal").Rows.Cast<DataRow>()
			.Select(r => (id: (string)r["serif_normal_id"], ratio: Convert.ToInt32(r["ratio_random"]))).ToList();
		Assert.Equal(100, lines.Sum(l => l.ratio));
		UnityEngine.Random.seed = 7;
		int[] rolls = Enumerable.Range(0, 2000).Select(i => UnityEngine.Random.Range(0, 100)).ToArray();
		Assert.Equal(100, rolls.Distinct().Count());
		UnityEngine.Random.seed = 7;
		foreach (int roll in rolls) {
			int i = 0;
			for (int start = 0; roll >= start + lines[i].ratio; i++) start += lines[i].ratio;
			Assert.Equal(lines[i].id, MainDataController.getSerif(25).serif_normal_id);
		}
		TopDataController.ResetUserData();
	}

	// The user's master and user DBs, copied for the game's classes to read here without the Player.
	void Offline()
	{
		string dir = Play.NewData();
		foreach (string f in new[] { "master.sqlite", "user.sqlite" }) File.Copy(Path.Combine(user.Data, f), Path.Combine(dir, f));
		Engine.Reset(dir);
		TopDataController.ResetUserData();
		Play.Fresh();
	}
}
