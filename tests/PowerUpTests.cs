// Power-ups from stock and the weapon, then the rules of the stocks.
using UnityEngine;
using Xunit;
using static GameplayManager.GameplayStates;

/// <summary>
/// Stocks set on Game after Play() take effect at once. Stocks set before Play() without being
/// saved are replaced by the saved values when the game scene loads, as the last test shows with
/// its sum of 0.
/// </summary>
public class PowerUpTests : PlayTest
{
	[Fact]
	public void FreezeAndShrinkFromStockSpendOneAndFreezeSlowsTime()
	{
		Play();
		// Both stocks start at 2. Freeze spends one, saves 1, shows the freeze shield and slows
		// the time scale below 0.9.
		Game.totalFreeze = Game.totalLittle = 2;
		Run("click PlayerMovement.Freeze", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("FreezeAmount"));
		Assert.Contains("Freezes \"1\"", Commands.Screen());
		Assert.Contains("FreezeShield", Commands.Screen());
		Assert.True(Time.timeScale < 0.9f);
		// Two shrink calls in a row spend only one unit, 2 → 1, because the second call comes
		// while Tom is already little.
		Run("click PlayerMovement.SetLittle 10", "click PlayerMovement.SetLittle 10", "wait 1");
		Assert.Equal(1, Game.totalLittle);
		Assert.True(Tom.IsLittle);
		Assert.InRange(Tom.transform.localScale.x, Tom.littleScale, 0.55f);
	}

	[Fact]
	public void BulletsSlideTheCannonOutAndDestroyEveryEnemy()
	{
		GameplayManager game = Play();
		// The stock holds one bullet per enemy, 7 in all. The 0.6 second wait lets the cannon
		// slide out, which is seen through Weapon_Muzzle0.
		string[] enemies = { "Alien", "Martian", "Tie_", "Sputnik", "PopCorn", "Candy_", "Monkey" };
		Game.totalBullets = enemies.Length;
		Run("click Monkey.SetActive true", "wait 0.6");
		Assert.Contains("Weapon_Muzzle0", Commands.Screen());
		foreach (string enemy in enemies)
		{
			Run("key Space", "wait 0.02");
			// Exactly one bullet is active after each shot, so a single press fires once.
			Assert.Single(Engine.Objects(), o => o.name == "TomBullet" && o.activeInHierarchy);
			Run("hit TomBullet " + enemy, "wait 0.02");
		}
		Assert.Equal(0, Game.totalBullets);
		// Each enemy destroyed gives 50 coins, so 7 enemies give 350.
		Assert.Equal(50 * enemies.Length, game.CurrentCoins);
		Assert.Contains("BulletExplosion(Clone)", Commands.Screen());
		Run("wait 1.1");
		Assert.All(enemies, enemy => Assert.Null(GameObject.Find(enemy)));
		// Once the bullets run out at 0, the weapon is removed after the 1.1 second wait.
		Assert.DoesNotContain("Weapon_Skin0", Commands.Screen());
	}

	[Fact]
	public void ShieldBlocksDeathAndFreezeIsRefusedUntilItEnds()
	{
		GameplayManager game = Play();
		Game.totalSunrise = Game.totalFreeze = 1;
		// The shield spends its only unit, while Freeze is refused during the shield and keeps its
		// stock of 1. A planet hit does not end the game.
		Run("click PlayerMovement.Shield", "click PlayerMovement.Freeze", "wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("SunriseAmount"));
		Assert.Contains("Shields \"0\"", Commands.Screen());
		Assert.True(Tom.IsGod);
		Assert.Equal(1, Game.totalFreeze);
		Assert.DoesNotContain("FreezeShield", Commands.Screen());
		Run("hit Tom Planet", "wait 1.1");
		Assert.Equal(GAME, game.state);

		// After 4 more seconds the shield has ended, and the same Freeze call is accepted, taking
		// the stock from 1 to 0.
		Run("wait 4", "click PlayerMovement.Freeze");
		Assert.False(Tom.IsGod);
		Assert.Equal(0, Game.totalFreeze);
	}

	[Fact]
	public void UnlimitedStocksNeverDrop()
	{
		Play();
		// A stock of 9999999 is treated as unlimited: using it leaves the value unchanged both in
		// memory and in the saved data.
		Game.totalSunrise = Game.totalLittle = Game.totalBullets = 9999999;
		Run("click PlayerMovement.Shield", "click PlayerMovement.SetLittle 10", "wait 0.6", "key Space", "wait 0.02");
		Assert.True(Tom.IsGod && Tom.IsLittle);
		Assert.NotNull(GameObject.Find("TomBullet"));
		Assert.Equal(9999999, PlayerPrefs.GetInt("SunriseAmount"));
		Assert.All(new[] { Game.totalLittle, Game.totalBullets }, n => Assert.Equal(9999999, n));
		Assert.Contains("Shields \"9999999\"", Commands.Screen());
	}

	[Fact]
	public void PowerUpsAndShotsWithNoneInStockDoNothing()
	{
		Run("wait 1");
		// These stocks are not saved, so loading the game scene brings back the saved zeros. The
		// sum is 0 before and after the attempts, and time scale stays 1.
		Game.totalSunrise = Game.totalFreeze = Game.totalLittle = Game.totalBullets = 5;
		Play();
		Assert.Equal(0, Game.totalSunrise + Game.totalFreeze + Game.totalLittle + Game.totalBullets);
		Run("click PlayerMovement.Shield", "click PlayerMovement.Freeze", "click PlayerMovement.SetLittle 10", "key Space", "wait 0.6");
		Assert.False(Tom.IsGod || Tom.IsLittle);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("TomBullet", Commands.Screen());
		Assert.DoesNotContain("Weapon_Skin0", Commands.Screen());
		Assert.Equal(0, Game.totalSunrise + Game.totalFreeze + Game.totalLittle + Game.totalBullets);
	}
}
