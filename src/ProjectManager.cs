/*
 * Holds the game's tuning values as mutable public statics read across the managers. These include
 * item bundles with coin prices, store product identifiers with prices, skin prices, rewards,
 * share texts, server endpoints, ad unit identifiers and timing rates. GetFeedImage builds a
 * random feed image link. DebugMessage has an empty body, so every message routed through it is
 * discarded.
 */
using UnityEngine;
								
public class ProjectManager
{
    public static bool debug = false;

	/// <summary>
	/// Each _Units value pairs with the _Price of the same prefix; for example, shieldA gives 5
	/// units for 50000 coins.
	/// </summary>
	public static int shieldA_Units = 5;
	public static int shieldA_Price = 50000;
	public static int shieldB_Units = 10;
	public static int shieldB_Price = 90000;
	public static int freeze_Units = 2;
	public static int freeze_Price = 50000;
	public static int little_Units = 3;
	public static int little_Price = 100000;
	public static int bullets_Units = 15;
	public static int bullets_Price = 150000;

	/// <summary>
	/// Each coin pack groups a product identifier, the coins it grants and a float price.
	/// </summary>
	public static string coinsLow_Name = "tom_spaghetti_coinssilverpack";
	public static int coinsLow_Units = 100000;
	public static float coinsLow_PriceF = 0.99f;

	public static string coinsNormal_Name = "tom_spaghetti_coinsgoldpack";
	public static int coinsNormal_Units = 300000;
	public static float coinsNormal_PriceF = 1.99f;

	public static string coinsHigh_Name = "tom_spaghetti_coinsplatiniumpack";
	public static int coinsHigh_Units = 700000;
	public static float coinsHigh_PriceF = 2.99f;

	public static string unlockAll_Name = "tom_spaghetti_unlockall";
	public static float unlockAll_PriceF = 19.99f;

	public static string noAds_Name = "tom_spaghetti_noads";
	public static float noAds_PriceF = 0.99f;

	public static int unlockJapan_Price = 100000;
	public static int unlockCamo_Price = 100000;
	public static int unlockTiny_Price = 125000;
	public static int unlockUsa_Price = 150000;
	public static int unlockBalloon_Price = 180000;

	public static string surprise_Name = "tom_spaghetti_rubypack";
	public static int surprise_Units = 10;
	public static float surprise_Price = 0.99f;
	public static int surprise_Prize = 10000;

	public static int collectedCoinsReward = 500;

	/// <summary>
	/// Upper- and lower-case forms of the same code string.
	/// </summary>
	public static string unlockAllCode = "DRARAVOTS";
	public static string unlockAllCodeB = "draravots";
	
	public static string appRate_Title = "Do you like the game?";
	public static string appRate_Message = "Please, rate to support for new updates and games!";
	public static int appRate_Freq = 3;

	/// <summary>
	/// Coins FbManager credits after a successful feed share.
	/// </summary>
	public static int shareAmount = 5000;
	public static string fbFeedLink = "https://www.studio.example/";
	public static string fbFeedTitle = "Tom Spaghetti Space Explorer Adventure";
	public static string fbFeedCaption = "I have played Space Explorer Adventure with Tom Spaghetti";
	public static string fbFeedDescription = "Download Tom Spaghetti for iOS and Android from App Stores";
	public static string GetFeedImage ()
	{
		// Range with int arguments excludes the upper bound, so rnd runs from 0 to 6 and the name
		// ends in _000.jpg through _006.jpg.
		int rnd = UnityEngine.Random.Range(0,7);
		return "https://www.studio-online.example/tomspaghetti/tomspaghetti_fbFeedImage_00" + rnd + ".jpg";
	}

	public static int coinAmount = 10;
	public static int astronautAmount = 1000;
	public static int[] greenCoinAmounts = new int[]{100,200,300,400};
	
	/// <summary>
	/// addScoreURL ends with '?' because HallSetScore appends its parameters directly. The set-code
	/// URLs get their '?' from GameManager.
	/// </summary>
	public static string addScoreURL = "https://studio-online.example/tomspaghetti/tomspaghetti_setscore.php?";
	public static string highscoreURL = "https://studio-online.example/tomspaghetti/tomspaghetti_getscore.php";
	public static string codesURL = "https://studio-online.example/tomspaghetti/tomspaghetti_getcodes.php";
	public static string codeUsedURL = "https://studio-online.example/tomspaghetti/tomspaghetti_setcodes.php";
	public static string socialCodesURL = "https://studio-online.example/tomspaghetti/tomspaghetti_getsocialcodes.php";
	public static string socialCodeUsedURL = "https://studio-online.example/tomspaghetti/tomspaghetti_setsocialcodes.php";
	/// <summary>
	/// Appended before hashing in HallSetScore, SetOnlineCode and SetOnlineSocialCode; the server
	/// must use the same value to match the hash.
	/// </summary>
	public static string secretKey = "YOUR_SECRET_KEY";
	public static string message_shareHall = "I have been playing Space Explorer Adventure with Tom Spaghetti";

	public static string leaderboardId = "YOUR_LEADERBOARD_ID";

	public static string bannerId = "YOUR_BANNER_AD_UNIT_ID";
	public static string intersticialId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	public static string rewardedId = "YOUR_REWARDED_AD_UNIT_ID";

	public static int fbConnectAmount = 20000;

	/// <summary>
	/// Seconds between SavePlayedTime calls, and also the delay before the first one.
	/// </summary>
	public static float savePlayedTimeRate = 10f;
	public static int losesAdRate = 3;

	public static int startGameReward = 1;
	/// <summary>
	/// Hashed upload URLs that GameManager passes here are not written anywhere.
	/// </summary>
	public static void DebugMessage(string message)
	{
	}
}
