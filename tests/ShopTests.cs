/*
 * Shop tests open the shop through OpenShop, which first waits for the saved data, then sets the
 * coins, opens the panel and clears the output. Codes are typed through TypeCode, and store
 * purchases go through AndroidInAppPurchaseManager.Client, whose SetPaid and SetOwned decide
 * whether a purchase or restore grants anything. AssertUnlockedAll checks every result of
 * unlocking all: unlimited stocks, no ads, all skins, and skin 0 equipped while skins 1 to 5 are
 * shown with EquipButton.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// These are the five coin-priced power-up buttons, in price-constant order: two shield packs,
	/// freeze, little and bullets.
	/// </summary>
	static readonly string[] buyButtons = { "BuyShieldA", "BuyShieldB", "BuyFreeze", "BuyLittle", "BuyBullets" };

	// Opens the shop once the menu has loaded the saved data, with these coins.
	void OpenShop(int coins = 0)
	{
		Run("wait 1");
		Game.totalCoins = coins;
		Run("click MenuUI.SetShop false", "wait 0.1");
		Printed();
	}

	static void AssertUnlockedAll()
	{
		// 9999999 is the unlimited value for all four stocks.
		Assert.Equal(new[] { 9999999, 9999999, 9999999, 9999999 }, new[] { Game.totalSunrise, Game.totalFreeze, Game.totalLittle, Game.totalBullets });
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		Assert.All(Game.unlockSkin, unlocked => Assert.Equal(1, unlocked));
		Assert.Contains("Skin0\n      Root\n      EquippedButton\n" + string.Concat(Enumerable.Range(1, 5).Select(i => "    Skin" + i + "\n      Root\n      EquipButton\n")), Commands.Screen());
	}

	void TypeCode(string code)
	{
		// Trim removes the trailing space when the code is empty, so the command becomes "type"
		// and nothing is entered.
		Run("click iOSKeyboardField.OpenKeyboard", ("type " + code).Trim(), "wait 0.1");
	}

	[Fact]
	public void StaffPassCodeUnlocksAllAndTheServerMarksItUsed()
	{
		OpenShop();
		TypeCode("481516");
		Assert.Contains("[popup] Staff Access: You have acess to staff items.", Printed());
		// The staff code grants 1000000 coins and unlocks everything. After a restart only the
		// other code is still listed, so the used code was dropped from the loaded list.
		Assert.Equal(1000000, Game.totalCoins);
		AssertUnlockedAll();
		Restart();
		Run("wait 1");
		Assert.Equal(new[] { 623342 }, Game.codes);
	}

	[Fact]
	public void SocialCodeGivesItsRewardOnlyOnce()
	{
		OpenShop();
		// This social code gives 10 shields. After a restart it is refused as already used, and
		// the shield stock stays at 10.
		TypeCode("700001");
		Assert.Contains("[popup] Staff Access: You have access to 10 shield staff power ups.", Printed());
		Assert.Equal(10, PlayerPrefs.GetInt("SunriseAmount"));
		Restart();
		OpenShop();
		TypeCode("700001");
		Assert.Contains("[popup] Staff Access: You have already used this pass code.", Printed());
		Assert.Equal(10, Game.totalSunrise);
	}

	[Fact]
	public void WrongOrEmptyPassCodeIsRefused()
	{
		OpenShop();
		foreach (string code in new[] { "1234", "" })
		{
			TypeCode(code);
			Assert.Contains("[popup] Staff Access: The password is invalid or it has been already used before.", Printed());
		}
		// Neither the wrong code nor the empty code grants coins, shields or no-ads.
		Assert.Equal(0, Game.totalCoins + Game.totalSunrise + Game.noAds);
	}

	[Fact]
	public void ShopShowsPricesCoinsAndSavedSkinStates()
	{
		Run("wait 1");
		// Skin 2 is saved as unlocked and equipped before the restart, so the shop shows skin 0 as
		// equippable, skin 1 for sale and skin 2 as equipped.
		Game.unlockSkin[2] = 1;
		Game.activeSkin = 2;
		Game.SaveData();
		Restart();
		OpenShop(1234);
		string screen = Commands.Screen();
		Assert.Contains("Coins \"1234\"", screen);
		// Coin prices use a group separator. The store prices are asserted exactly as shown,
		// including their trailing space.
		Assert.Contains("ShieldPriceA \"50,000\"", screen);
		Assert.Contains("TinyPrice \"125,000\"", screen);
		Assert.Contains("CoinsLowPrice \"0.99 \"", screen);
		Assert.Contains("UnlockAllPrice \"19.99 \"", screen);
		Assert.Contains("Skin0\n      Root\n      EquipButton\n    Skin1\n      Root\n      BuyButton\n    Skin2\n      Root\n      EquippedButton\n", screen);
	}

	[Fact]
	public void PowerUpsForCoinsAreAddedAndSaved()
	{
		// The coins equal the sum of the five prices plus 10000, so buying each pack once leaves
		// exactly 10000. Both shield packs add to SunriseAmount.
		OpenShop(ProjectManager.shieldA_Price + ProjectManager.shieldB_Price + ProjectManager.freeze_Price + ProjectManager.little_Price + ProjectManager.bullets_Price + 10000);
		foreach (string button in buyButtons)
		{
			Run("click ShopUI." + button, "wait 0.6");
		}
		Assert.Equal(10000, PlayerPrefs.GetInt("TotalCoins"));
		Assert.Equal(ProjectManager.shieldA_Units + ProjectManager.shieldB_Units, PlayerPrefs.GetInt("SunriseAmount"));
		Assert.Equal(ProjectManager.freeze_Units, PlayerPrefs.GetInt("FreezeAmount"));
		Assert.Equal(ProjectManager.little_Units, PlayerPrefs.GetInt("LittleAmount"));
		Assert.Equal(ProjectManager.bullets_Units, PlayerPrefs.GetInt("TotalBullets"));
		Assert.Contains("Coins \"10000\"", Commands.Screen());
	}

	[Fact]
	public void TooFewCoinsBuyNothing()
	{
		// One coin below the price of the first shield pack buys no power-up and no skin, and skin
		// 0 stays equipped.
		OpenShop(ProjectManager.shieldA_Price - 1);
		foreach (string button in buyButtons)
		{
			Run("click ShopUI." + button, "wait 0.6");
		}
		Run("click ShopUI.BuySkin 1", "wait 0.6");
		Assert.Equal(ProjectManager.shieldA_Price - 1, Game.totalCoins);
		Assert.Equal(0, Game.totalSunrise + Game.totalFreeze + Game.totalLittle + Game.totalBullets + Game.unlockSkin[1] + Game.activeSkin);
		Assert.Contains("Skin0\n      Root\n      EquippedButton\n    Skin1\n      Root\n      BuyButton\n", Commands.Screen());
	}

	[Fact]
	public void ASecondTapDuringTheAnimationBuysNothing()
	{
		OpenShop(2 * ProjectManager.shieldA_Price);
		// The second tap comes during the 0.6 second purchase animation and buys nothing. For
		// example, 2 × price − price leaves exactly one price in coins, with one pack added.
		Run("click ShopUI.BuyShieldA", "click ShopUI.BuyShieldA", "wait 0.6");
		Assert.Equal(ProjectManager.shieldA_Units, Game.totalSunrise);
		Assert.Equal(ProjectManager.shieldA_Price, Game.totalCoins);
	}

	[Fact]
	public void UnlimitedPowerUpsAreNotSoldAgain()
	{
		OpenShop(1000000);
		TypeCode("481516");
		// BuyShieldA alone has no such check.
		foreach (string button in buyButtons.Skip(1))
		{
			Run("click ShopUI." + button, "wait 0.6");
		}
		Assert.Equal(1000000, Game.totalCoins);
		// With unlimited stocks, the other four buttons charge nothing, and freeze stays at
		// 9999999.
		Assert.Equal(9999999, Game.totalFreeze);
	}

	[Fact]
	public void BoughtSkinIsEquippedAndAnUnlockedOneCanBeEquippedAgain()
	{
		// The skin price plus 5 leaves 5 coins. Skin index 1 is saved under the key UnlockSkin2,
		// while ActiveSkinID holds 1.
		OpenShop(ProjectManager.unlockJapan_Price + 5);
		Run("click ShopUI.BuySkin 1", "wait 0.6");
		Assert.Equal(5, PlayerPrefs.GetInt("TotalCoins"));
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockSkin2"));
		Assert.Equal(1, PlayerPrefs.GetInt("ActiveSkinID"));
		Assert.Contains("Skin0\n      Root\n      EquipButton\n    Skin1\n      Root\n      EquippedButton\n", Commands.Screen());
		// BuySkin on a skin that is already unlocked only equips it, moving ActiveSkinID back to
		// 0.
		Run("click ShopUI.BuySkin 0", "wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("ActiveSkinID"));
		Assert.Contains("Skin0\n      Root\n      EquippedButton\n    Skin1\n      Root\n      EquipButton\n", Commands.Screen());
	}

	[Fact]
	public void UnpaidInAppPurchasesGrantNothing()
	{
		OpenShop();
		// Pack indexes 0 to 4 open the store dialogs for the low, normal and high coin packs,
		// unlock all and surprise, in that order. Unpaid, they grant nothing, and only skin 0
		// stays unlocked.
		for (int pack = 0; pack < 5; pack++)
		{
			Run("click ShopUI.BuyInAppPurchase " + pack, "wait 0.6");
		}
		string printed = Printed();
		foreach (string sku in new[] { ProjectManager.coinsLow_Name, ProjectManager.coinsNormal_Name, ProjectManager.coinsHigh_Name, ProjectManager.unlockAll_Name, ProjectManager.surprise_Name })
		{
			Assert.Contains("[store] purchase dialog: " + sku, printed);
		}
		Assert.Equal(0, Game.totalCoins + Game.totalSurprise + Game.totalSunrise + Game.noAds);
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, Game.unlockSkin);
	}

	[Fact]
	public void PaidPacksAreConsumedIntoCoinsAndRubiesAndUnlockAllUnlocksAll()
	{
		OpenShop();
		int[] coins = { ProjectManager.coinsLow_Units, ProjectManager.coinsNormal_Units, ProjectManager.coinsHigh_Units };
		string[] skus = { ProjectManager.coinsLow_Name, ProjectManager.coinsNormal_Name, ProjectManager.coinsHigh_Name };
		for (int pack = 0; pack < 3; pack++)
		{
			AndroidInAppPurchaseManager.Client.SetPaid(skus[pack]);
			Run("click ShopUI.BuyInAppPurchase " + pack, "wait 0.6");
			// Paid coin packs add up. For example, after pack 1 the saved coins equal the low
			// units plus the normal units. Each product is no longer marked as purchased
			// afterwards, so it was consumed.
			Assert.Equal(coins.Take(pack + 1).Sum(), PlayerPrefs.GetInt("TotalCoins"));
			Assert.False(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(skus[pack]));
		}
		AndroidInAppPurchaseManager.Client.SetPaid(ProjectManager.surprise_Name);
		Run("click ShopUI.BuyInAppPurchase 4", "wait 0.6");
		Assert.Equal(ProjectManager.surprise_Units, PlayerPrefs.GetInt("SurpriseAmount"));
		AndroidInAppPurchaseManager.Client.SetPaid(ProjectManager.unlockAll_Name);
		// Index 3 is unlock all, and its result is checked after a short 0.1 second wait.
		Run("click ShopUI.BuyInAppPurchase 3", "wait 0.1");
		AssertUnlockedAll();
	}

	[Fact]
	public void OwnedUnlockAllIsRestoredWhenTheShopOpens()
	{
		// The unlock-all product is owned before the shop opens, and opening the shop alone
		// restores it.
		AndroidInAppPurchaseManager.Client.SetOwned(ProjectManager.unlockAll_Name);
		OpenShop();
		AssertUnlockedAll();
	}

	[Fact]
	public void RestoreButtonConsumesOwnedPacksAndRestoresNoAds()
	{
		OpenShop();
		AndroidInAppPurchaseManager.Client.SetOwned(ProjectManager.coinsHigh_Name);
		AndroidInAppPurchaseManager.Client.SetOwned(ProjectManager.noAds_Name);
		// Restore is clicked twice, yet the high coin pack is counted only once because the first
		// restore consumes it. No-ads is restored as NoAds = 1.
		Run("click ShopUI.RestorePurchases", "click ShopUI.RestorePurchases");
		Assert.Equal(ProjectManager.coinsHigh_Units, PlayerPrefs.GetInt("TotalCoins"));
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
	}
}
