/*
 * Drives the game through text commands from the menu into options and back, then expects a
 * further Escape to fail.
 */
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void MenuThenOptionsThenMenuThenQuit()
	{
		Run("wait 3");
		Assert.Contains("scene Menu", Commands.Screen());
		Run("click MenuUI.SetOptions", "wait 1");
		Assert.Contains("Language \"ENGLISH\"", Commands.Screen());
		Run("key Escape", "wait 1");
		Assert.DoesNotContain("Language", Commands.Screen());
		// Because of &&, the wait runs only if the key press returns true, and the assertion
		// passes when either call returns false.
		Assert.False(Commands.Run("key Escape") && Commands.Run("wait 1"));
	}
}
