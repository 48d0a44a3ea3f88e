using Xunit;

// The game's server stand-in as the scripts reach it: scores up and back, staff codes used once.
public class ServerTests : GameTest
{
	[Fact]
	public void LostGameWithBestScoreShowsInTheNextMenusHallOfFame()
	{
		Run("wait 1", "click MenuUI.SetShop false", "wait 1", "click iOSKeyboardFieldName.OpenKeyboard", "type Zoe", "wait 1");
		Run("click MenuUI.NewGame", "wait 5", "enter Tom Coin", "hit Tom Planet", "wait 2", "click GameplayManager.QuitGame", "wait 2");
		Run("click MenuUI.SetLeaderboard", "wait 1");
		string screen = Commands.Screen();
		Assert.Contains("ScoreRow1\n        GlobalLeaderboard_JustBar_Pos \"#1\"\n        GlobalLeaderboard_JustBar_Name \"Zoe\"\n        GlobalLeaderboard_JustBar_Score \"10\"\n        GlobalLeaderboard_JustBar_Level \"1\"", screen);
	}

	[Fact]
	public void StaffCodeUnlocksTheShopOnceAndIsRefusedAfterARestart()
	{
		Run("wait 1", "click MenuUI.SetShop false", "wait 1", "click iOSKeyboardField.OpenKeyboard", "type 481516", "wait 1");
		Assert.Contains("[popup] Staff Access: You have acess to staff items.", Printed());
		Assert.Equal(9999999, Game.totalSunrise);
		Restart();
		Run("wait 1", "click MenuUI.SetShop false", "wait 1", "click iOSKeyboardField.OpenKeyboard", "type 481516", "wait 1");
		Assert.Contains("[popup] Staff Access: The password is invalid or it has been already used before.", Printed());
	}
}
