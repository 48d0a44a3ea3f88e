// The game scene's jobs (power-ups and weapon in PowerUpTests), then the rules of a game over they
// rest on.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameplayManager.GameplayStates;

/// <summary>
/// Gameplay and Tom look their objects up again on every access, so after a scene reload they
/// return the new instances. SceneButtonsRestartPlayOrLeaveForTheMenu relies on this when it
/// compares GameplayManager instances with NotSame.
/// </summary>
public abstract class PlayTest : GameTest
{
	protected GameplayManager Gameplay { get { return Find<GameplayManager>(); } }
	protected PlayerMovement Tom { get { return Find<PlayerMovement>(); } }

	// A new game from the menu, waited until play has begun.
	protected GameplayManager Play()
	{
		// The first game on a device spends about 4 seconds before play begins (2 + 0.1 + 1.9 in
		// the tutorial test), so the 5 second wait covers it with some margin.
		Run("click MenuUI.NewGame", "wait 5");
		Assert.Equal(GAME, Gameplay.state);
		return Gameplay;
	}

	// The restart button, waited until play has begun again (no tutorial after the first game).
	protected void Replay()
	{
		Run("click GameplayManager.RestartGame", "wait 4.5");
		Assert.Equal(GAME, Gameplay.state);
	}

	// Tom hits the planet and the lose menu opens.
	protected void Lose()
	{
		// The lose state is entered only after a delay following the hit, which is why the 1.1
		// second wait comes before the state check.
		Run("hit Tom Planet", "wait 1.1");
		Assert.Equal(LOSE, Gameplay.state);
	}

	/// <summary>
	/// This fetches the body served at highscoreURL as one string. Tests match rows in it such as
	/// "Player,10,1,…", and the tie test expects an empty string when nothing was uploaded.
	/// </summary>
	protected static string Scores()
	{
		return new WWW(ProjectManager.highscoreURL).text;
	}
}

public class GameplayTests : PlayTest
{
	[Fact]
	public void FirstGamePlaysAfterTheTutorialAndTouchSteersTom()
	{
		// After 2 seconds the tutorial is still showing, so input can be checked against it.
		Run("click MenuUI.NewGame", "wait 2");
		GameplayManager game = Gameplay;
		Assert.Equal(TUTORIAL, game.state);
		Assert.Contains("Tutorial", Commands.Screen());
		Vector3 start = Tom.transform.position;
		// A touch far to the left and Escape, both sent during the tutorial, must leave Tom in
		// place and must not pause the game.
		Run("touch -10000 0", "key Escape", "wait 0.1");
		Assert.Equal(start, Tom.transform.position);
		Assert.Equal(TUTORIAL, game.state);
		Run("wait 1.9");
		Assert.Equal(GAME, game.state);
		Assert.DoesNotContain("Tutorial", Commands.Screen());
		Assert.Contains("[ad] banner 1 shown", Printed());
		Assert.Same(game.musicClips[0], game.musicSource.clip);
		Assert.True(game.musicSource.isPlaying);
		float cameraY = game.mainCamera.transform.position.y, tomX = Tom.transform.position.x;

		// A touch at x = -10000 lies far to Tom's left. The velocity's magnitude still equals
		// clampSpeed to 3 decimals, so touch steering is capped at that speed. The sprite flips to
		// face left and the camera climbs.
		Run("touch -10000 0", "wait 0.02");
		Assert.Equal(Tom.clampSpeed, Tom.rb.velocity.magnitude, 3);
		Assert.True(Tom.rb.velocity.x < 0 && Tom.transform.position.x < tomX);
		Assert.True(Tom.skins[0].GetComponent<SpriteRenderer>().flipX);
		Assert.True(game.mainCamera.transform.position.y > cameraY);
		// Keyboard steering sets an exact velocity of (desktopSpeed, 0) instead of the capped
		// touch speed.
		Run("key RightArrow", "wait 0.02");
		Assert.Equal(new Vector2(Tom.desktopSpeed, 0), Tom.rb.velocity);
		// Escape pauses once play has begun, unlike during the tutorial.
		Run("key Escape", "wait 0.1");
		Assert.Equal(PAUSE, game.state);
	}

	[Fact]
	public void PickupsGiveCoinsShieldAndShrinkButNotWhilePaused()
	{
		GameplayManager game = Play();
		// A plain coin gives exactly 10 and shows a "+10" popup.
		Run("enter Tom Coin");
		Assert.Equal(10, game.CurrentCoins);
		Assert.Contains("ScoreText \"+10\"", Commands.Screen());
		Run("enter Tom CoinExtra");
		// CoinExtra gives a varying amount, so only the range 100–400 is checked.
		Assert.InRange(game.CurrentCoins - 10, 100, 400);
		Run("enter Tom Astronaut", "enter Tom Diamond");
		int coins = game.CurrentCoins;
		// Astronaut and Diamond together add 11000 on top of the 10 from the first coin. For
		// example, 10 + 250 + 11000 = 11260 gives 11260 - 11010 = 250, which lies inside the
		// CoinExtra range.
		Assert.InRange(coins - 11010, 100, 400);
		Assert.Contains("ScoreText \"+1000\"", Commands.Screen());
		Assert.Contains("Coins \"" + coins + "\"", Commands.Screen());

		Run("enter Tom SunrisePickup", "enter Tom LittlePickup", "wait 1");
		Assert.True(Tom.IsGod);
		Assert.True(Tom.IsLittle);
		// After 1 second the shrink has not fully settled, so the scale is checked as a range
		// between littleScale and 0.55.
		Assert.InRange(Tom.transform.localScale.x, Tom.littleScale, 0.55f);

		// The coin is reactivated while paused and entered again. The unchanged total shows that
		// pickups are ignored during the pause.
		Run("click GameplayManager.SetPause", "click Coin.SetActive true", "enter Tom Coin");
		Assert.Equal(coins, game.CurrentCoins);
	}

	[Fact]
	public void DeathBanksTheCoinsAndUploadsTheBestScore()
	{
		GameplayManager game = Play();
		// The de-DE culture uses a comma as its decimal separator. The uploaded row must still
		// carry a dot with three decimals, so the time in the upload is not formatted with the
		// current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Run("enter Tom Coin", "hit Tom Planet");
		Assert.Same(game.planetSound, game.deathSound.clip);
		Assert.True(game.deathSound.isPlaying);
		Assert.Contains("[vibrate]", Printed());
		// The coins are banked into totalCoins and BestCoins only after the lose delay, not at the
		// moment of the hit.
		Run("wait 1.1");
		Assert.Equal(LOSE, game.state);
		Assert.Contains("Lose\n    Coins \"10\"", Commands.Screen());
		Assert.Equal(10, Game.totalCoins);
		Assert.Equal(10, PlayerPrefs.GetInt("BestCoins"));
		Assert.Matches(@"^Player,10,1,\d+\.\d{3},$", Scores());
		// A second planet hit after losing prints no vibration, so the death is handled only once.
		Run("hit Tom Planet", "wait 1.1");
		Assert.DoesNotContain("[vibrate]", Printed());
	}

	[Fact]
	public void PauseFreezesTomAndResumeGivesHisVelocityBack()
	{
		GameplayManager game = Play();
		Run("touch -10000 0", "wait 0.02");
		// Earlier output is cleared here, so the banner check below sees only what the pause
		// printed.
		Printed();
		Run("click GameplayManager.SetPause", "wait 0.5");
		Assert.Equal(PAUSE, game.state);
		Assert.Contains("ResumeButton", Commands.Screen());
		// The pause menu switches to the second music clip.
		Assert.Same(game.musicClips[1], game.musicSource.clip);
		Assert.Contains("[ad] banner 1 hidden", Printed());
		Vector3 position = Tom.transform.position;
		// A touch while paused must not move Tom, and his velocity stays zero.
		Run("touch 500 0", "wait 0.5");
		Assert.Equal(position, Tom.transform.position);
		Assert.Equal(Vector2.zero, Tom.rb.velocity);

		Run("key Escape", "wait 0.4");
		Assert.Equal(GAME, game.state);
		Assert.DoesNotContain("ResumeButton", Commands.Screen());
		Assert.Contains("[ad] banner 2 shown", Printed());
		// Resuming gives back the leftward velocity Tom had before the pause, checked as x < -1.
		Assert.True(Tom.rb.velocity.x < -1);

		// Pause, resume and pause are sent without a wait between them. The game ends up paused,
		// with Tom and the camera disabled, and no banner is shown in between.
		Run("click GameplayManager.SetPause", "click GameplayManager.ResumeGame", "click GameplayManager.SetPause", "wait 1");
		Assert.False(Tom.enabled || game.mainCamera.enabled);
		Assert.DoesNotContain("shown", Printed());
		Run("click GameplayManager.ResumeGame", "wait 0.4");
		// Once no-ads is paid and bought through the iOS billing call, the next pause prints a
		// hide line for banner 3.
		AndroidInAppPurchaseManager.Client.SetPaid(ProjectManager.noAds_Name);
		Run("click iOSManager.BillingBuyProduct " + ProjectManager.noAds_Name, "click GameplayManager.SetPause");
		Assert.Contains("[ad] banner 3 hidden", Printed());
	}

	[Fact]
	public void MissilePopCornAndMonkeyAttackThenLeave()
	{
		Run("click MenuUI.NewGame", "wait 3");
		Missile missile = Find<Missile>();
		PopCorn popCorn = Find<PopCorn>();
		// After 3 seconds the missile is waiting at y = 28, and the pop-corn enemy is off the
		// centre line.
		Assert.Equal(28, missile.transform.position.y, 3);
		Assert.NotEqual(0, popCorn.transform.position.x);

		// Enabling the monkey starts the attack. After 2 seconds the missile has come down below
		// 28, and the pause then freezes it in place.
		Run("click Monkey.SetActive true", "wait 2", "click GameplayManager.SetPause");
		float missileY = missile.transform.position.y;
		Assert.True(missileY < 28);
		Run("wait 1");
		Assert.Equal(missileY, missile.transform.position.y);

		Run("click GameplayManager.ResumeGame", "wait 2");
		// Two seconds after resuming, the missile has exploded, the corn has appeared, the monkey
		// has left and exactly 3 bananas are active.
		Assert.False(missile.missile.activeSelf);
		Assert.True(missile.explosion.activeSelf);
		Assert.True(popCorn.corn.activeSelf);
		Assert.Null(GameObject.Find("Monkey"));
		Assert.Equal(3, Engine.Objects().Count(o => o.name == "Banana" && o.activeInHierarchy));

		Run("wait 1");
		// Each attacker is deactivated a second after its explosion: the missile first, then the
		// pop-corn after one more second.
		Assert.False(missile.gameObject.activeSelf);
		Assert.False(popCorn.corn.activeSelf);
		Assert.True(popCorn.explosion.activeSelf);
		Run("wait 1");
		Assert.False(popCorn.gameObject.activeSelf);
		// SetLaunch brings the missile back ready to fire again: its object and missile child are
		// active and its explosion is off.
		missile.SetLaunch();
		Assert.True(missile.gameObject.activeSelf && missile.missile.activeSelf && !missile.explosion.activeSelf);
	}

	[Fact]
	public void WinShowsTheMenuSendsTomToTheCupAndSharesTheScreen()
	{
		GameplayManager game = Play();
		Game.playerName = "Zoe";
		// Winning banks the 10 coins, saves MaxLevel as 1, shows the player name on the win menu,
		// and uploads a row that begins with that name and 10.
		Run("enter Tom Coin", "click GameplayManager.SetWin", "wait 0.5");
		Assert.Equal(10, Game.totalCoins);
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Contains("Win\n    PlayerName \"Zoe\"", Commands.Screen());
		// After the win Tom moves upward at a speed of 1 on the y axis.
		Assert.Equal(1, Tom.rb.velocity.y, 3);
		Assert.StartsWith("Zoe,10,", Scores());
		// Escape and a planet hit after the win leave the state at WIN, and the coins are not
		// banked a second time.
		Run("key Escape", "hit Tom Planet", "wait 1.1");
		Assert.Equal(WIN, game.state);
		Assert.Equal(10, Game.totalCoins);

		Run("click GameplayManager.ShareWinScreenshot");
		// The share hides the first disable object at once and shows it again after a frame, once
		// the share line has been printed.
		Assert.False(game.disableObjects[0].activeSelf);
		Run("wait 0.02");
		Assert.Contains("[share] ", Printed());
		Assert.True(game.disableObjects[0].activeSelf);
	}

	[Fact]
	public void SecretLevelRestartsWithoutTheStartAndReturns()
	{
		Play();
		// Entering the secret level saves SecretLevel 1 and MaxLevel 11. The reloaded scene has no
		// StartCheckpoint and no StartingCanvas.
		Run("click GameplayManager.SetSecret", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("SecretLevel"));
		Assert.Equal(11, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Null(GameObject.Find("StartCheckpoint"));
		Assert.Null(GameObject.Find("StartingCanvas"));

		// Returning clears secretLevel and saves MaxLevel 10, one below the secret value of 11,
		// and the start checkpoint is back.
		Run("click GameplayManager.ReturnSecret", "wait 1");
		Assert.Equal(0, Game.secretLevel);
		Assert.Equal(10, PlayerPrefs.GetInt("MaxLevel"));
		Assert.NotNull(GameObject.Find("StartCheckpoint"));
	}

	[Fact]
	public void SceneButtonsRestartPlayOrLeaveForTheMenu()
	{
		GameplayManager game = Play();
		foreach (string button in new[] { "RestartGame", "GoGame" })
		{
			// RestartGame and GoGame each reload the game scene, so a new GameplayManager is found
			// after each one.
			Run("click GameplayManager." + button, "wait 1");
			Assert.Contains("scene game", Commands.Screen());
			Assert.NotSame(game, Gameplay);
			game = Gameplay;
		}
		// ResetStats during play does nothing: the same GameplayManager is still found afterwards.
		Run("click GameplayManager.ResetStats", "wait 1");
		Assert.Same(game, Gameplay);
		Game.maxLevel = 4;
		// While paused, ResetStats saves MaxLevel 1 even though maxLevel was set to 4, and it
		// reloads the scene.
		Run("click GameplayManager.SetPause", "click GameplayManager.ResetStats", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
		Assert.NotSame(game, Gameplay);
		foreach (string button in new[] { "QuitGame", "GoFade" })
		{
			// QuitGame and GoFade both lead to the menu. A new game is started after each so that
			// the next button is clicked in the game scene.
			Run("click GameplayManager." + button, "wait 1");
			Assert.Contains("scene Menu", Commands.Screen());
			Run("click MenuUI.NewGame", "wait 1");
		}
	}

	[Fact]
	public void RewardsPayOneVideoAndAFeedShare()
	{
		Play();
		Lose();
		// After a loss, one rewarded video is shown. It saves 500 coins and removes its button, so
		// a second click shows no ad and adds nothing.
		Run("click GameplayManager.WatchAndWin");
		Assert.Contains("[ad] rewarded video shown at Default", Printed());
		Assert.Equal(500, PlayerPrefs.GetInt("TotalCoins"));
		Assert.DoesNotContain("WatchAndWin", Commands.Screen());
		Run("click GameplayManager.WatchAndWin");
		Assert.DoesNotContain("[ad]", Printed());
		Assert.Equal(500, Game.totalCoins);

		// The feed share adds 5000 more coins, taking the saved total from 500 to 5500.
		Run("click GameplayManager.ShareAndWin");
		Assert.Contains("[facebook] feed share: ", Printed());
		Assert.Equal(5500, PlayerPrefs.GetInt("TotalCoins"));
	}

	[Fact]
	public void FifthLossOnALevelWithAHintShowsItOnce()
	{
		// The wait lets the menu load the saved data first; otherwise the fields set below would
		// be overwritten by it.
		Run("wait 1");
		Game.maxLevel = 2;
		// With 4 losses already counted on level 2, the loss below makes 5, and the
		// DeadAliensMessage hint appears only in the next game.
		Game.losesStarWars = 4;
		Play();
		Assert.Null(GameObject.Find("DeadAliensMessage"));
		Lose();
		Run("click GameplayManager.RestartGame", "wait 1");
		Assert.NotNull(GameObject.Find("DeadAliensMessage"));
		Assert.Null(GameObject.Find("CollectCoinsMessage"));
		Run("click GameplayManager.RestartGame", "wait 1");
		Assert.Null(GameObject.Find("DeadAliensMessage"));
	}

	[Fact]
	public void LeaderboardFromTheGameShowsTheSubmittedScore()
	{
		Play();
		// Before any game has ended, the leaderboard reports no scores.
		Run("click GameplayManager.HallOfFame");
		Assert.Contains("[leaderboard] no scores", Printed());
		Run("enter Tom Coin");
		Lose();
		Run("click GameplayManager.HallOfFame");
		Assert.Contains("[leaderboard] " + ProjectManager.leaderboardId + ": 10", Printed());
	}

	[Fact]
	public void ATieWithTheBestScoreIsBankedButNotUploaded()
	{
		Run("wait 1");
		// The best score is set to exactly the 10 coins this game will collect. The coins are
		// banked, but an equal score is not uploaded, so Scores() returns an empty string.
		Game.bestCoins = 10;
		Play();
		Run("enter Tom Coin");
		Lose();
		Assert.Equal(10, PlayerPrefs.GetInt("TotalCoins"));
		Assert.Equal("", Scores());
	}

	[Fact]
	public void InterstitialShowsEveryThirdLossUnlessAdsWereBought()
	{
		Run("wait 1");
		// Starting from 1, the first loss is expected to print no interstitial and the next one to
		// show it. After losesCount is set to 2 with noAds = 1, the following loss shows none.
		Game.losesCount = 1;
		Play();
		Lose();
		Assert.DoesNotContain("interstitial", Printed());
		Replay();
		Lose();
		Assert.Contains("[ad] interstitial shown", Printed());
		Game.losesCount = 2;
		Game.noAds = 1;
		Replay();
		Lose();
		Assert.DoesNotContain("interstitial", Printed());
	}

	[Fact]
	public void RatePromptShowsAtTheGameOverAfterThreeGamesEnded()
	{
		Run("wait 1");
		// The counter is saved and the game restarted so that the value is loaded from the saved
		// data, not kept only in memory.
		Game.popUpShowed = ProjectManager.appRate_Freq;
		Game.SaveData();
		Restart();
		Play();
		Lose();
		// The rate prompt appears 1.5 seconds after the game over, and it does not appear at the
		// next game over.
		Run("wait 1.5");
		Assert.Contains("[popup] " + ProjectManager.appRate_Title + ": " + ProjectManager.appRate_Message, Printed());
		Replay();
		Lose();
		Run("wait 1.5");
		Assert.DoesNotContain("[popup]", Printed());
	}
}
