/*
 * The menu scene is driven through host commands, and its panels are read from the text tree
 * returned by Commands.Screen. Shows finds a top-level panel as a line of its own, indented by two
 * spaces. SeedScores posts three rows to the add-score URL before the menu loads, so the hall of
 * fame tests have server data to list. Most tests wait at least once before changing Game fields,
 * so that the menu's load of the saved data does not overwrite them.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static MenuUI Menu { get { return Find<MenuUI>(); } }

	static bool Shows(string panel)
	{
		// The match needs a newline on both sides of the name, so "Shop" does not match
		// "ShopButton" or a deeper line indented by four spaces.
		return Commands.Screen().Contains("\n  " + panel + "\n");
	}

	static void SeedScores()
	{
		// Each row fills the name, score, level and time fields of the query. The scores are 500,
		// 20000 and 9000, and the times are 300.5, 7260 and 60 seconds.
		foreach (string row in new[] { "Bob&score=500&level=3&time=300.5", "Ana&score=20000&level=7&time=7260", "Cy&score=9000&level=5&time=60" })
		{
			new WWW(ProjectManager.addScoreURL + "name=" + row);
		}
	}

	[Fact]
	public void MenuOpensWithFadeMusicSavedSettingsAndLaterTheFacebookPrompt()
	{
		Run("wait 0.1");
		// The fade shows at 0.1 seconds and is gone by 1.6 seconds.
		Assert.True(Shows("Fade"));
		Run("wait 1.5");
		Assert.False(Shows("Fade"));
		Assert.True(Menu.musicSource.isPlaying && Menu.musicSource.clip == Menu.musicClips[0]);
		Assert.Equal("Player", Menu.playerNameText.text);
		Assert.Equal("ENGLISH", Menu.languageText.text);
		Assert.True(Menu.soundToggle.onObject.activeSelf && Menu.musicToggle.onObject.activeSelf && Menu.leftHandedToggle.offObject.activeSelf);
		// The pass codes and social codes come from the saved or served data that was loaded when
		// the menu opened.
		Assert.Equal(new[] { 481516, 623342 }, Game.codes);
		Assert.Equal(11, Game.socialCodes.Length);
		Assert.False(Shows("FacebookPrompt"));
		// The Facebook prompt appears between 1.6 and 2.1 seconds after start and hides the main
		// buttons.
		Run("wait 0.5");
		Assert.True(Shows("FacebookPrompt") && !Menu.buttons.activeSelf);
	}

	[Fact]
	public void NewGameFadesThenLoadsTheGameKeepingTheStars()
	{
		// At 0.3 seconds the menu is still fading. By 0.8 seconds the game scene is loaded, with
		// the Stars object kept from the menu and TomMenu left behind.
		Run("wait 1", "click MenuUI.NewGame", "wait 0.3");
		Assert.Contains("scene Menu", Commands.Screen());
		Assert.True(Shows("Fade"));
		Run("wait 0.5");
		string screen = Commands.Screen();
		Assert.Contains("scene game", screen);
		Assert.Contains("\nStars\n", screen);
		Assert.DoesNotContain("TomMenu", screen);
	}

	[Fact]
	public void PanelsSwitchWithTheirMusicAndGoBack()
	{
		// Credits replaces Options and brings the second music clip, and Escape goes back to
		// Options. The shop uses the third clip, and BackShop returns to Options with the first
		// clip.
		Run("wait 3", "click MenuUI.SetOptions", "click MenuUI.SetCredits true", "wait 1");
		Assert.True(Shows("Credits") && !Shows("Options"));
		Assert.Equal(Menu.musicClips[1], Menu.musicSource.clip);
		Run("key Escape", "wait 1", "click MenuUI.SetOptions", "click MenuUI.SetShop false", "click MenuUI.BackShop", "wait 1");
		Assert.True(Shows("Options") && !Shows("Credits"));
		Run("click MenuUI.SetCredits true", "click MenuUI.SetCredits false", "click MenuUI.SetShop false", "wait 1");
		Assert.True(Shows("Shop") && !Shows("Options"));
		Assert.Equal(Menu.musicClips[2], Menu.musicSource.clip);
		Run("click MenuUI.BackShop", "wait 1");
		Assert.True(Shows("Options") && !Shows("Shop"));
		Assert.Equal(Menu.musicClips[0], Menu.musicSource.clip);
		// When the shop is opened directly from the main menu, both Escape and BackShop return to
		// Default, and the menu state is DEFAULT again.
		Run("click MenuUI.DirectlyShop", "wait 1", "key Escape", "wait 1");
		Assert.True(Shows("Default") && !Shows("Shop"));
		Run("click MenuUI.DirectlyShop", "click MenuUI.BackShop", "wait 1");
		Assert.True(Shows("Default") && !Shows("Shop") && Menu.state == MenuUI.MenuState.DEFAULT);
		Run("click MenuUI.SetLeaderboard", "wait 1");
		Assert.True(Shows("Leaderboard") && !Shows("Default"));
		// Escape on the leaderboard does not quit the app. For about 0.2 seconds both panels are
		// shown while they switch, and after that only Default remains.
		Run("key Escape", "wait 0.2");
		Assert.False(Engine.HasQuit);
		Assert.True(Shows("Default") && Shows("Leaderboard"));
		Run("wait 0.2");
		Assert.False(Shows("Leaderboard"));
	}

	[Fact]
	public void SavedSettingsShowOnTheTogglesAndMuteTheGame()
	{
		Run("wait 1", "click GameManager.SoundOff", "click GameManager.MusicOff", "click GameManager.SetLeftHanded true");
		// The settings survive a restart. Music does not start, the toggles show the saved values,
		// and the game scene later starts with both of its audio sources muted.
		Restart();
		Run("wait 1");
		Assert.False(Menu.musicSource.isPlaying);
		Run("click MenuUI.SetOptions", "wait 1");
		Assert.Contains("    SoundToggle\n      Off\n    MusicToggle\n      Off\n    LeftHandedToggle\n      On\n", Commands.Screen());
		Run("click MenuUI.NewGame", "wait 1");
		GameplayManager game = Find<GameplayManager>();
		Assert.True(game.tomSource.mute && game.musicSource.mute);
	}

	[Fact]
	public void SwitchLanguageTogglesTheLabelAndAsksForARestart()
	{
		Run("wait 1", "click MenuUI.SetOptions", "click MenuUI.SwitchLanguage");
		// Each switch flips the label between the two languages, and only the first switch is
		// checked for the restart popup.
		Assert.Equal("ESPAÑOL", Menu.languageText.text);
		Assert.Contains("[popup] Options: Please, restart the app to apply language changes.", Printed());
		Run("click MenuUI.SwitchLanguage");
		Assert.Equal("ENGLISH", Menu.languageText.text);
	}

	[Fact]
	public void ResetStatsSavesLevelOneAndClosesTheDialog()
	{
		Run("wait 1");
		// The level 8 and secret state are set in memory only. ResetStats saves level 1 and secret
		// 0 and closes the dialog.
		Game.maxLevel = 8;
		Game.secretLevel = 1;
		Run("click MenuUI.SetOptions", "click MenuUI.SetReset true", "wait 0.5");
		Assert.True(Shows("Reset"));
		Run("click MenuUI.ResetStats", "wait 0.5");
		Assert.False(Shows("Reset"));
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("SecretLevel"));
	}

	[Fact]
	public void OpenResetDialogBlocksGoingBackUntilClosed()
	{
		// While the reset dialog is open, neither SetDefault nor Escape leaves Options. Escape
		// works again once the dialog is closed.
		Run("wait 1", "click MenuUI.SetOptions", "click MenuUI.SetReset true", "click MenuUI.SetDefault", "key Escape", "wait 1");
		Assert.True(Shows("Reset") && Shows("Options") && !Shows("Default"));
		Run("click MenuUI.SetReset false", "key Escape", "wait 1");
		Assert.True(Shows("Default") && !Shows("Options"));
	}

	[Fact]
	public void StoryFadesThenLoadsTheStoryScene()
	{
		Run("wait 1", "click MenuUI.SetStory", "wait 1");
		Assert.Contains("scene Story", Commands.Screen());
	}

	[Fact]
	public void FacebookLoginSetsTheNameAndGivesCoinsOnce()
	{
		// GameTest clears FB_USER for every test. Setting it here makes the login succeed, while
		// an unset value leads to the cancelled login tested below.
		Environment.SetEnvironmentVariable("FB_USER", "Ana");
		Run("wait 3", "click MenuUI.SetFacebook");
		Assert.Equal("Ana", Menu.playerNameText.text);
		// A successful login grants fbConnectAmount coins once and saves LoggedFacebook = 1. After
		// a restart the prompt stays away, so it is not offered again.
		Assert.Equal(ProjectManager.fbConnectAmount, Game.totalCoins);
		Assert.Equal(1, PlayerPrefs.GetInt("LoggedFacebook"));
		Assert.True(Menu.buttons.activeSelf && !Shows("FacebookPrompt"));
		Restart();
		Run("wait 3");
		Assert.True(Menu.buttons.activeSelf && !Shows("FacebookPrompt"));
	}

	[Fact]
	public void CancelledLoginGivesNoCoinsAndBringsTheButtonsBack()
	{
		Run("wait 3", "click MenuUI.SetFacebook");
		Assert.Contains("[facebook] login dialog: cancelled", Printed());
		Assert.Equal(0, Game.totalCoins);
		Assert.Equal(0, Game.loggedFacebook);
		Assert.True(Menu.buttons.activeSelf && !Shows("FacebookPrompt"));
	}

	[Fact]
	public void NameFieldSetsThePlayerName()
	{
		// The name is typed into the keyboard field opened from the shop, and it is shown in
		// NameField.
		Run("wait 1", "click MenuUI.SetShop false", "wait 0.1", "click iOSKeyboardFieldName.OpenKeyboard", "type Zoe", "wait 0.1");
		Assert.Equal("Zoe", Game.playerName);
		Assert.Contains("    NameField\n      Text \"Zoe\"\n", Commands.Screen());
	}

	[Fact]
	public void HallOfFameListsServerScoresHighestFirst()
	{
		SeedScores();
		Run("wait 1", "click MenuUI.SetLeaderboard", "wait 0.1");
		// Rows are ordered by score, so 20000, 9000 and 500 take places 1 to 3. With the current
		// culture here, 20000 is shown with a comma as the group separator.
		Assert.Contains("ScoreRow1\n        GlobalLeaderboard_JustBar_Pos \"#1\"\n        GlobalLeaderboard_JustBar_Name \"Ana\"\n        GlobalLeaderboard_JustBar_Score \"20,000\"\n        GlobalLeaderboard_JustBar_Level \"7\"", Commands.Screen());
		Assert.Contains("ScoreRow2\n        GlobalLeaderboard_JustBar_Pos \"#2\"\n        GlobalLeaderboard_JustBar_Name \"Cy\"", Commands.Screen());
		Assert.Contains("ScoreRow3\n        GlobalLeaderboard_JustBar_Pos \"#3\"\n        GlobalLeaderboard_JustBar_Name \"Bob\"", Commands.Screen());
	}

	[Fact]
	public void HallOfFameSortsTimeRowsByPlayedTimeAndColoursTheOwnRow()
	{
		SeedScores();
		Run("wait 1");
		// The player's name and best score match the 9000 row, which ranks second, so ScoreRow2 is
		// coloured (247, 170, 13) while ScoreRow1 stays white.
		Game.playerName = "Cy";
		Game.bestCoins = 9000;
		Game.bestLevel = 5;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Run("click MenuUI.SetLeaderboard", "wait 0.1");
		string screen = Commands.Screen();
		// Time rows are ordered by time played. For example, 7260 s = 2 h 1 min gives "02h 01m",
		// and 300.5 s gives "00h 05m". The 60 s row drops below both.
		Assert.Contains("TimeRow1\n        GlobalLeaderboard_JustBar_Pos \"#1\"\n        GlobalLeaderboard_JustBar_Name \"Ana\"\n        GlobalLeaderboard_JustBar_Score \"02h 01m\"", screen);
		Assert.Contains("TimeRow2\n        GlobalLeaderboard_JustBar_Pos \"#2\"\n        GlobalLeaderboard_JustBar_Name \"Bob\"\n        GlobalLeaderboard_JustBar_Score \"00h 05m\"", screen);
		Func<string, Color> colour = row => GameObject.Find(row).transform.Find("GlobalLeaderboard_JustBar_Name").GetComponent<Text>().color;
		Assert.Equal((Color)new Color32(247, 170, 13, 255), colour("ScoreRow2"));
		Assert.Equal(Color.white, colour("ScoreRow1"));
	}

	[Fact]
	public void HallOfFameButtonShowsTheLeaderboardScores()
	{
		// The score reported through HallSetScoreiOS is printed by the hall-of-fame button with
		// the leaderboard id.
		Run("wait 1", "click GameManager.HallSetScoreiOS 1234", "click MenuUI.HallOfFame");
		Assert.Contains("[leaderboard] " + ProjectManager.leaderboardId + ": 1234", Printed());
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		Run("wait 1", "click MenuUI.OpenRatePage");
		Assert.Contains("[browser] market://details?id=", Printed());
	}

	[Fact]
	public void NoAdsFromOptionsGrantsOnlyWhenPaid()
	{
		// The first purchase is not paid, so it only opens the store dialog. After SetPaid, the
		// second purchase saves NoAds = 1.
		Run("wait 1", "click MenuUI.SetOptions", "click MenuUI.BuyNoAds");
		Assert.Contains("[store] purchase dialog: " + ProjectManager.noAds_Name, Printed());
		Assert.Equal(0, Game.noAds);
		AndroidInAppPurchaseManager.Client.SetPaid(ProjectManager.noAds_Name);
		Run("click MenuUI.BuyNoAds");
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
	}

	[Fact]
	public void MenuSceneryMoves()
	{
		Run("wait 1");
		TomAnimation tom = Find<TomAnimation>();
		Assert.False(tom.anim.GetCurrentAnimatorStateInfo(0).IsName("TomMenu"));
		SpriteRenderer star = GameObject.Find("Star0").GetComponent<SpriteRenderer>();
		float alpha = star.color.a;
		Vector3 planet = GameObject.Find("MenuPlanet").transform.position;
		// Two taps start the TomMenu animation and its sound. Meanwhile the star's alpha changes
		// and the menu planet moves.
		Run("click TomAnimation.TouchAnimation", "click TomAnimation.TouchAnimation", "wait 0.3");
		Assert.True(tom.anim.GetCurrentAnimatorStateInfo(0).IsName("TomMenu") && tom.source.isPlaying);
		Assert.NotEqual(alpha, star.color.a);
		Assert.NotEqual(planet, GameObject.Find("MenuPlanet").transform.position);
		Run("click ShootingStar.ShotStar");
		// A shot star starts at x = 5 or x = -5, so only the absolute value is checked.
		Assert.Equal(5, Math.Abs(GameObject.Find("ShootingStar").transform.position.x));
		Assert.Contains("PlayerSkin\n  Skin0\nWebLink", Commands.Screen());
		Run("click OpenURL.GoLink");
		Assert.Contains("[browser] " + ProjectManager.fbFeedLink, Printed());
	}
}
