using Xunit;

// The game's server stand-in as the scripts reach it: a best score up, and back in the hall of fame.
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
}
