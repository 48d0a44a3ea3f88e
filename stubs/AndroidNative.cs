// Stand-in for the Android native plug-in: billing, Google Play sign-in and leaderboards,
// AdMob ads, and device dialogs, store page and share sheet.
// A plain stand-in: it prints what it would show and answers at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchaseTemplate
{
	public string SKU;
	public string OriginalJson;

	public override string ToString()
	{
		return SKU;
	}
}

public class BillingResult
{
	public bool IsSuccess;
	public int Response;
	public string Message;
	public GooglePurchaseTemplate Purchase;
}

public class AndroidInventory
{
	internal readonly HashSet<string> owned = new HashSet<string>();

	public bool IsProductPurchased(string sku)
	{
		return owned.Contains(sku);
	}
}

public class AndroidInAppPurchaseManager
{
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	private readonly HashSet<string> paid = new HashSet<string>();

	public AndroidInventory Inventory { get; } = new AndroidInventory();

	/// <summary>
	/// Billing setup always reports success here; the real connection to Google Play can fail.
	/// </summary>
	public void Connect()
	{
		ActionBillingSetupFinished?.Invoke(Success(null));
	}

	/// <summary>
	/// Registers nothing, so a product need not be added before Purchase or RetrieveProducDetails
	/// in this stub.
	/// </summary>
	public void AddProduct(string sku)
	{
	}

	public void RetrieveProducDetails()
	{
		ActionRetrieveProducsFinished?.Invoke(Success(null));
	}

	public void Purchase(string sku)
	{
		Console.WriteLine("[store] purchase dialog: " + sku);
		// A purchase succeeds only for a product marked by SetPaid, and each mark serves one
		// purchase; any other gives a failed result, with no payment dialog.
		if (paid.Remove(sku))
		{
			Inventory.owned.Add(sku);
			ActionProductPurchased?.Invoke(Success(sku));
		}
		else
		{
			ActionProductPurchased?.Invoke(new BillingResult { Response = 1, Message = "unpaid" });
		}
	}

	public void Consume(string sku)
	{
		if (Inventory.owned.Remove(sku))
		{
			ActionProductConsumed?.Invoke(Success(sku));
		}
		else
		{
			ActionProductConsumed?.Invoke(new BillingResult { Response = 8, Message = "not owned" });
		}
	}

	// Test hook: the next Purchase of this product succeeds.
	public void SetPaid(string sku)
	{
		paid.Add(sku);
	}

	// Test hook: the product is owned now, as a restored purchase.
	public void SetOwned(string sku)
	{
		Inventory.owned.Add(sku);
	}

	private static BillingResult Success(string sku)
	{
		BillingResult result = new BillingResult { IsSuccess = true, Message = "OK" };
		if (sku != null)
		{
			result.Purchase = new GooglePurchaseTemplate { SKU = sku, OriginalJson = "{\"productId\":\"" + sku + "\"}" };
		}
		return result;
	}

	internal static void Reset()
	{
		ActionProductPurchased = null;
		ActionProductConsumed = null;
		ActionBillingSetupFinished = null;
		ActionRetrieveProducsFinished = null;
		Client.paid.Clear();
		Client.Inventory.owned.Clear();
	}
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
	public int code;
}

public class GooglePlayConnection
{
	public static readonly GooglePlayConnection Instance = new GooglePlayConnection();

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	/// <summary>
	/// Sign-in always succeeds here, unlike the real Google Play sign-in, which can fail or be
	/// cancelled.
	/// </summary>
	public void Connect()
	{
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
	}

	internal static void Reset()
	{
		ActionConnectionResultReceived = null;
	}
}

public class GP_Leaderboard
{
	public string Id;
}

public class GP_LeaderboardResult
{
	public GP_Leaderboard Leaderboard;
	public string Message;
}

public class GooglePlayManager
{
	public static readonly GooglePlayManager Instance = new GooglePlayManager();

	public static event Action<GP_LeaderboardResult> ActionScoreSubmited;

	private readonly SortedDictionary<string, long> best = new SortedDictionary<string, long>(StringComparer.Ordinal);

	/// <summary>
	/// Scores stay in this process instead of going to Google Play Games; each id keeps only its
	/// highest score.
	/// </summary>
	public void SubmitScoreById(string id, long score)
	{
		if (!best.TryGetValue(id, out long old) || score > old)
		{
			best[id] = score;
		}
		ActionScoreSubmited?.Invoke(new GP_LeaderboardResult { Leaderboard = new GP_Leaderboard { Id = id }, Message = "best score " + best[id] });
	}

	public void ShowLeaderBoardsUI()
	{
		Console.WriteLine("[leaderboard] " + (best.Count == 0 ? "no scores" : string.Join(", ", best.Select(e => e.Key + ": " + e.Value))));
	}

	internal static void Reset()
	{
		ActionScoreSubmited = null;
		Instance.best.Clear();
	}
}

public enum GADBannerSize
{
	BANNER
}

public class GoogleMobileAdBanner
{
	public int id;
}

public class AndroidAdMobController
{
	public static readonly AndroidAdMobController Instance = new AndroidAdMobController();

	public event Action OnRewardedVideoAdClosed;

	internal void CloseRewardedVideo()
	{
		OnRewardedVideoAdClosed?.Invoke();
	}

	internal void Reset()
	{
		OnRewardedVideoAdClosed = null;
	}
}

public class AndroidAdMob
{
	public static readonly AndroidAdMob Client = new AndroidAdMob();

	internal int lastBannerId;

	public void Init(string bannerId)
	{
	}

	public void SetInterstisialsUnitID(string id)
	{
	}

	public void SetRewardedVideoAdUnitID(string id)
	{
	}

	public void AddKeyword(string keyword)
	{
	}

	public void TagForChildDirectedTreatment(bool tag)
	{
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner { id = ++lastBannerId };
		Console.WriteLine("[ad] banner " + banner.id + " shown");
		return banner;
	}

	public void DestroyBanner(int id)
	{
		Console.WriteLine("[ad] banner " + id + " hidden");
	}

	public void LoadInterstitialAd()
	{
	}

	/// <summary>
	/// Shows whether or not LoadInterstitialAd ran, unlike AdMob, where an interstitial must be
	/// loaded before it can be shown.
	/// </summary>
	public void ShowInterstitialAd()
	{
		Console.WriteLine("[ad] interstitial shown");
	}

	public void LoadRewardedVideo()
	{
	}

	/// <summary>
	/// The closed event fires right after showing, as if the user had watched and closed the video.
	/// </summary>
	public void ShowRewardedVideo()
	{
		Console.WriteLine("[ad] rewarded video shown");
		AndroidAdMobController.Instance.CloseRewardedVideo();
	}
}

public static class AndroidMessage
{
	public static void Create(string title, string message)
	{
		Console.WriteLine("[popup] " + title + ": " + message);
	}
}

public static class AndroidNativeUtility
{
	public static void OpenAppRatingPage(string url)
	{
		Console.WriteLine("[browser] " + url);
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Console.WriteLine("[share] " + message + " (" + texture.width + "x" + texture.height + " picture)");
	}
}

// Test isolation: forgets every handler, owned or paid product and score of these stand-ins.
internal static class PluginStandIns
{
	public static void Reset()
	{
		ChartboostSDK.Chartboost.Reset();
		Facebook.Unity.FB.Reset();
		AndroidInAppPurchaseManager.Reset();
		GooglePlayConnection.Reset();
		GooglePlayManager.Reset();
		AndroidAdMobController.Instance.Reset();
		AndroidAdMob.Client.lastBannerId = 0;
	}
}
