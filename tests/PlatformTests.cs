/*
 * Each test first lets the menu load, then clears the captured output with Printed, so only the
 * lines printed by the platform call under test are checked.
 */
using Xunit;

// The device dialog, the AdMob rewarded video and the share sheet.
public class PlatformTests : GameTest
{
	[Fact]
	public void PopUpShowsTitleAndMessage()
	{
		Run("wait 3");
		Printed();
		Game.ShowPopUp("Options", "Saved.");
		Assert.Contains("[popup] Options: Saved.", Printed());
	}

	[Fact]
	public void AdMobVideoClosedGivesCoinsSaved()
	{
		// The reward is checked after a restart, so the 500 coins must have been written to the
		// saved data.
		Run("wait 3", "click MenuUI.SetShop false", "wait 1");
		int coins = Game.totalCoins;
		Printed();
		Run("click AndroidManager.AndroidShowVideo", "wait 1");
		Assert.Contains("[ad] rewarded video shown", Printed());
		Restart();
		Run("wait 1");
		Assert.Equal(coins + 500, Game.totalCoins);
	}

	[Fact]
	public void HallScreenshotShared()
	{
		Run("wait 3", "click MenuUI.SetLeaderboard", "wait 2");
		Printed();
		Run("click HallOfFame.ShareHallScreenshot", "wait 1");
		// The hall screenshot is shared at 720x1280, and the hall of fame stays open afterwards.
		Assert.Contains("[share] " + ProjectManager.message_shareHall + " (720x1280 picture)", Printed());
		Assert.NotNull(Find<HallOfFame>());
	}

	[Fact]
	public void WinScreenshotSharedAndObjectsShownAgain()
	{
		Run("wait 3", "click MenuUI.NewGame", "wait 5", "click GameplayManager.SetWin", "wait 2");
		GameplayManager gameplay = Find<GameplayManager>();
		Assert.NotEmpty(gameplay.disableObjects);
		Assert.All(gameplay.disableObjects, o => Assert.True(o.activeSelf));
		Printed();
		Run("click GameplayManager.ShareWinScreenshot");
		// Every disable object is hidden while the picture is taken, and all of them are active
		// again once the share line has been printed.
		Assert.All(gameplay.disableObjects, o => Assert.False(o.activeSelf));
		Run("wait 1");
		string printed = Printed();
		Assert.Contains("[share] ", printed);
		Assert.Contains(" (720x1280 picture)", printed);
		Assert.All(gameplay.disableObjects, o => Assert.True(o.activeSelf));
	}
}
