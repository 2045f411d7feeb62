/*
 * Scripted shop-scene sessions. Run passes a command list and a handler for the "# " lines to
 * Play.Run, then splits the printed output at each screen marker, and the tests assert on the
 * texts dumped in each part. The payment flags and the market are static, so Run resets them in
 * finally even when a session throws, and the next test starts unpaid on the google market. State
 * on the server is set with Play.Server before a run, and the local database is read back
 * afterwards with Play.Local.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ShopSceneTests
{
	/// <summary>
	/// Path prefix for the shop scene's objects in the screen dumps.
	/// </summary>
	const string S = "ShopScript/";

	static string[] Run(string data, Action<string> at, params string[] commands)
	{
		try {
			// Split keeps the text before the first marker as element 0, so screen n is element n.
			// Each element runs from one screen's dump to the next, so log lines from the steps
			// after a screen land in that screen's element.
			return Play.Run(data, at, commands).Split("== screen: ");
		} finally {
			// The chained assignment sets all three flags to false.
			SoomlaStore.PayForTests = ShopAppMart.PayForTests = ShopManager.IsAppMart = false;
			MultipleMarkets.market = "google";
		}
	}

	// The test's own steps: the stores pay; a build selling through AppMart, whose pack list comes with the zip.
	static void Steps(string l)
	{
		// Lines that match none of these change nothing, so a test can wrap Steps with its own
		// lines, as the item test does with "# full".
		if (l == "# pay") SoomlaStore.PayForTests = true;
		if (l == "# appmart") {
			MultipleMarkets.market = "appmart";
			// Clearing ShopManager.assets when the market changes lets the next shop scene take
			// the AppMart pack list; the first test later finds coin_20 in fifth place in it.
			ShopManager.assets = null;
		}
		if (l == "# appmart pay") ShopAppMart.PayForTests = true;
	}

	// The test's own state on the server stand-in's database; $1 is the login id.
	static void Server(string name, string sql) { Play.Server(sql, name); }

	[Fact]
	public void CoinPacksAnswerUnpaidUntilTheTestPays()
	{
		string data = Play.NewUser(Play.Unique("pack"));
		// Four screens: an unpaid 100 pack, a paid 2000 pack, an unpaid AppMart 300 pack and a
		// paid AppMart 300 pack, with the AppMart part reloading the scene first.
		string[] s = Run(data, Steps, "wait 4", "scene 3-ShopScene", "wait 1", "tap " + S + "button100", "wait 1", "screen",
			"# pay", "tap " + S + "button2000", "wait 2", "screen",
			"# appmart", "scene 3-ShopScene", "wait 1", "tap " + S + "button300", "wait 1", "screen",
			"# appmart pay", "tap " + S + "button300", "wait 2", "screen");
		foreach (string p in new[] { "100", "300", "500", "1000", "2000" })
			Assert.Contains(S + "textCoin" + p + "  \"" + p + "円\"", s[1]);
		// The refused buy is logged before the first screen, so it shows up in s[0]. Coins stay at
		// 0, and no loading overlay is left over.
		Assert.Contains("OnBuyComplete:False::::data:coin_1", s[0]);
		Assert.Contains(S + "coinNumber  \"0\"", s[1]);
		Assert.DoesNotContain(S + "Loading", s[1]);
		// Coins go to 30 after the paid 2000 pack and stay at 30 after the refused AppMart buy,
		// which is logged in s[2]. The paid AppMart 300 pack then adds 3, giving 33, and the local
		// tr_users row holds the same 33.
		Assert.Contains(S + "coinNumber  \"30\"", s[2]);
		Assert.Contains(S + "coinNumber  \"30\"", s[3]);
		Assert.Contains("OnBuyComplete:False::::data:coin_3", s[2]);
		Assert.Contains("Shop PurchaseCoinWithAppmart2:coin_3", s[3]);
		Assert.Contains(S + "coinNumber  \"33\"", s[4]);
		Assert.Equal(33L, Play.Local(data, "SELECT coin FROM tr_users"));
		Assert.Equal("coin_20", Singleton<ShopManager>.Shared().GetListItems()[4].ItemId);
	}

	[Fact]
	public void ExchangeCoinsForTheHealAndHeartItems()
	{
		string name = Play.Unique("swap"), data = Play.NewUser(name);
		Server(name, "UPDATE tr_users SET ap=3 WHERE login_id=$1");
		// Screens s[1] to s[7] follow the seven screen commands in order. The paid 100 pack gives
		// one coin, which is spent on the heal exchange.
		string[] s = Run(data, Steps, "wait 4", "scene 3-ShopScene", "wait 1", "tap " + S + "buttonBuyHeal", "wait 1", "screen",
			"tap " + S + "popupBuyHeal/buttonPopupBuyCancelHeal", "wait 1", "# pay", "tap " + S + "button100", "wait 2",
			"tap " + S + "buttonBuyHeart", "wait 1", "screen", "tap " + S + "popupBuyHeart/buttonPopupBuyUseHeart", "wait 2", "screen",
			"tap " + S + "buttonBuyHeal", "wait 1", "screen", "tap " + S + "popupBuyHeal/buttonPopupBuyUseHeal", "wait 2", "screen",
			// With no coins left both exchanges are refused; the popups still open and close.
			"tap " + S + "buttonBuyHeal", "wait 1", "tap " + S + "popupBuyHeal/buttonPopupBuyUseHeal", "wait 2",
			"tap " + S + "buttonBuyHeart", "wait 1", "tap " + S + "popupBuyHeart/buttonPopupBuyUseHeart", "wait 2", "screen",
			"tap " + S + "buttonUseHeal", "wait 1", "tap " + S + "popupHeal/buttonPopupCancelHeal", "wait 1", "screen");
		Assert.Contains("[popup] " + S + "popupBuyHeal open", s[1]);
		// At this point the user has no coins, so the heal popup shows the not-enough-coins text.
		Assert.Contains("textPopupBuyAp  \"コインが足りません", s[1]);
		Assert.Contains("[popup] " + S + "popupBuyHeart open", s[2]);
		Assert.Contains("textPopupBuyLove  \"コイン", s[2]);
		// One coin is too few for the heart: the server refuses and the popup closes.
		Assert.DoesNotContain(S + "popupBuyHeart", s[3]);
		Assert.Contains(S + "coinNumber  \"1\"", s[3]);
		Assert.Contains(S + "textHeartNumberItem  \"0\"", s[3]);
		Assert.Contains("textPopupBuyAp  \"コイン", s[4]);
		Assert.DoesNotContain(S + "popupBuyHeal", s[5]);
		Assert.Contains(S + "coinNumber  \"0\"", s[5]);
		// The heal exchange reaches the local database as an IT01 row with quantity 1.
		Assert.Contains(S + "textHealNumberItem  \"1\"", s[5]);
		Assert.Equal(1L, Play.Local(data, "SELECT quantity FROM tr_user_items WHERE item_id='IT01'"));
		// With no coins left both exchanges are refused; the popups still open and close.
		Assert.DoesNotContain(S + "popupBuy", s[6]);
		Assert.DoesNotContain(S + "popupHeal", s[7]);
	}

	[Fact]
	public void UseTheItemsAndTheServerRefusesHealingAtFullAp()
	{
		string name = Play.Unique("use"), data = Play.NewUser(name);
		// With the tutorial marked done, the main scene's talk button can be used to spend AP.
		Server(name, "UPDATE tr_users SET tutorial=1 WHERE login_id=$1");
		// The news opens with the main scene; its button closes it.
		string[] talk = { "scene 2-MainScene", "wait 3", "click 0", "tap MainScript/viewMain/talk/button_Talk", "wait 3", "scene 3-ShopScene", "wait 1" };
		// With AP full the shop itself refuses the heal.
		var c = new List<string> { "wait 4", "scene 3-ShopScene", "wait 1", "# pay", "tap " + S + "button500", "wait 2" };
		foreach (string item in new[] { "Heal", "Heal", "Heart" })
			c.AddRange(new[] { "tap " + S + "buttonBuy" + item, "wait 1", "tap " + S + "popupBuy" + item + "/buttonPopupBuyUse" + item, "wait 2" });
		c.AddRange(new[] { "tap " + S + "buttonUseHeal", "wait 1", "screen", "tap " + S + "popupBuyHealMax5/buttonPopupMax5", "wait 1" });
		// After one talk the heal popup opens at AP 4, as the comment below states.
		c.AddRange(talk);
		c.AddRange(new[] { "tap " + S + "buttonUseHeart", "wait 1", "screen", "tap " + S + "popupHeart/buttonPopupUseHeart", "wait 2", "screen",
			// The heal popup opens at AP 4; while it is open the AP fills up on the server.
			"tap " + S + "buttonUseHeal", "wait 1", "screen", "# full", "tap " + S + "popupHeal/buttonPopupUseHeal", "wait 2", "screen" });
		c.AddRange(talk);
		c.AddRange(new[] { "tap " + S + "buttonUseHeal", "wait 1", "tap " + S + "popupHeal/buttonPopupUseHeal", "wait 2", "screen",
			"scene 2-MainScene", "wait 2", "screen" });
		// The handler wraps Steps and adds "# full", which raises the user's AP on the server
		// while the heal popup is open.
		string[] s = Run(data, l => { Steps(l); if (l == "# full") Server(name, "UPDATE tr_users SET ap=5 WHERE login_id=$1"); }, c.ToArray());
		Assert.Contains("[popup] " + S + "popupBuyHealMax5 open", s[1]);
		Assert.Contains("[popup] " + S + "popupHeart open", s[2]);
		Assert.Contains("quantityRemainTextHeart  \"0\"", s[2]);
		Assert.DoesNotContain(S + "buttonUseHeart", s[3]);
		Assert.DoesNotContain(S + "popupHeart", s[3]);
		// The pattern accepts 09:50 to 09:59, so the heart's countdown has started within the last
		// ten seconds.
		Assert.Matches("textTimeCountDown  \"09:5\\d\"", s[3]);
		Assert.Contains(S + "textHeartNumberItem  \"0\"", s[3]);
		Assert.Contains("[popup] " + S + "popupHeal open", s[4]);
		Assert.DoesNotContain(S + "popupHeal", s[5]);
		// When the server refuses the heal at full AP, the popup still closes, the count stays at
		// 2 and no network error popup opens.
		Assert.Contains(S + "textHealNumberItem  \"2\"", s[5]);
		Assert.DoesNotContain("PopupNetwork open", s[5]);
		Assert.Contains(S + "textHealNumberItem  \"1\"", s[6]);
		Assert.Contains("MainScript/ap/labelAP  \"5\"", s[7]);
	}

	[Fact]
	public void TalkShopPopupOpensAnAdOrTheShopAndTheBannerFollowsItsButtons()
	{
		// The screens follow in order: the talk prompt, the prompt after the ad, the prompt
		// reopened, the banner off, the banner on, and the shop scene.
		string name = Play.Unique("tshop"), data = Play.NewUser(name), talk = "tap MainScript/viewMain/talk/button_Talk";
		// A user past the tutorial with no AP left.
		Server(name, "UPDATE tr_users SET tutorial=1, ap=0 WHERE login_id=$1");
		AdfurikunUtility ads = null;
		// The handler runs for each "# " line. It keeps the current AdfurikunUtility instance and
		// sends SetupButton with true only for "# banner on".
		string[] s = Run(data, l => {
			ads = AdfurikunUtility.instance;
			GameObject.Find("SetupButtonBanner").SendMessage("SetupButton", l == "# banner on");
		}, "wait 4", "tap TopScript/buttonTapStart", "wait 3", "click 0", talk, "wait 1", "screen",
			"tap TalkShowShopSDK/buttonSDK", "wait 2", "screen", talk, "wait 1", "screen",
			"# banner off", "screen", "# banner on", "screen", "tap TalkShowShopSDK/buttonShop", "wait 2", "screen");
		Assert.Contains("[popup] TalkShowShopSDK open", s[1]);
		// The ad's close leaves the prompt closed, ready to open again.
		Assert.Contains("[popup] TalkShowShopSDK\n", s[2]);
		Assert.Contains("show adfuri", s[1]);
		// The ad's close reaches TalkShopManager.
		Assert.Contains("close adk AdfurikunIntersAdClose", s[1]);
		// No SendMessage in the whole session failed to find a receiver.
		Assert.DoesNotContain("no receiver", string.Join("", s));
		// Exactly one interstitial was shown, at index 0; the banner check below reads the same
		// way.
		Assert.Equal(new[] { 0 }, ads.intersShown);
		Assert.Contains("[popup] TalkShowShopSDK open", s[3]);
		Assert.DoesNotContain("SetupButtonBanner/listObj0", s[4]);
		Assert.Contains("SetupButtonBanner/listObj0", s[5]);
		Assert.Equal(new[] { 0 }, ads.bannersShown);
		Assert.StartsWith("3-ShopScene", s[6]);
	}
}
