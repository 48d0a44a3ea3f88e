/*
 * Provides a lazily created singleton facade for platform services: billing, sharing,
 * leaderboards, achievements, dialogs and ads. Most methods only pass a message to
 * ProjectManager.DebugMessage. Purchase, restore, showing all leaderboards, score submission and
 * the rate pop-up are forwarded to AndroidManager.Instance. Banner and interstitial calls are
 * gated on GameManager's noAds flag.
 */
using UnityEngine;

public class iOSManager : MonoBehaviour
{
	private static iOSManager instance = null;

	bool initialized;
	/// <summary>
	/// Cleared by InitializeCenter and set true nowhere in this class, so LoggedCenter reads false.
	/// </summary>
	bool loggedCenter;

	/// <summary>
	/// Same lookup as the other managers: a scene instance is reused, and only a created one is
	/// kept across scenes and initialized.
	/// </summary>
	public static iOSManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(iOSManager)) as iOSManager;
				if (!instance)
				{
					GameObject obj = new GameObject("iOSManager");
					instance = obj.AddComponent<iOSManager>();
					DontDestroyOnLoad(instance.gameObject);
					if(!instance.initialized)
					{
						instance.AwakeManager();
					}
				}
			}
			if(!instance)
			{
				ProjectManager.DebugMessage("iOSManager: SINGLETON INSTANCE ERROR");
			}
			return instance;
		}
	}

	public bool LoggedCenter
	{
		get
		{
			return loggedCenter;
		}
	}

	/// <summary>
	/// Runs the four setup steps once, in order; the flag keeps a second call from repeating them.
	/// </summary>
	public void AwakeManager()
	{
		if(!initialized)
		{
			initialized = true;
			InitializeBilling();
			InitializeSocialSharing();
			InitializeCenter();
			InitializeEvent();
		}
	}

	void InitializeBilling()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to initialize billing");
	}

	void InitializeSocialSharing()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to initialize social sharing");
	}

	void InitializeCenter()
	{
		loggedCenter = false;
		ProjectManager.DebugMessage("iOSManager: attempting to initialize Game Center");
	}

	void InitializeEvent()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to initialize Event Handler");
	}

	public void BillingBuyProduct(string productId)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to buy product ID: " + productId);
		// Only logs here; AndroidManager.Instance carries out the purchase.
		AndroidManager.Instance.PurchaseProduct(productId);
	}

	public void BillingRestorePurchases()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to restore purchases");
		// Restoration is likewise done by AndroidManager.
		AndroidManager.Instance.RestorePurchases();
	}

	public void SocialNativePost(string text)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to share a post to Native");
	}

	public void SocialNativeScreenshot(string text, GameObject[] disableObjects, GameObject[] enableObjects)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to share a screenshot to Native");
	}

	public void SocialNativeImage(string text, Texture2D texture)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to share a predefined image to Native");
	}

	public void CenterConnect()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to connect to Game Center");
	}

	public void CenterShowAchievements()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to show achievements");
	}

	public void CenterResetAchievements()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to reset achievements");
	}

	public void CenterSubmitAchievement(string achievementId, float percent)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to set achievement ID: " + achievementId + " to progress: " + percent + "%");
	}

	public void CenterShowAllLeaderboards()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to show all leaderboards");
		// Of the leaderboard methods, only this one and CenterSetLeaderboardScore reach
		// AndroidManager; the others only log.
		AndroidManager.Instance.ShowLeaderboardUI();
	}

	public void CenterShowLeaderboard(string leaderboardId)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to show leaderboard ID: " + leaderboardId);
	}

	public void CenterLoadLeaderboardSets()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to load leaderboard sets");
	}

	public void CenterLoadLeaderboard(string leaderboardId)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to get leaderboard ID: " + leaderboardId);
	}

	public void CenterSetLeaderboardScore(string leaderboardId, float score)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to set leaderboard ID: " + leaderboardId + " with score: " + score);
		// The score arrives as float, so an int from HallSetScoreiOS above 16777216 can lose
		// precision; for example, 16777217 becomes 16777216.
		AndroidManager.Instance.SetLeaderboardScore(leaderboardId, score);
	}

	public void CenterGetLeaderboardScore(string leaderboardId)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to get leaderboard ID: " + leaderboardId);
	}

	public void EventShowPreloader()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to show a preloader");
	}

	public void EventHidePreloader()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to hide displayed preloader");
	}

	public void EventRatePopUp(string title, string message)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to open rate pop-up dialog");
		// Forwards to AndroidManager.EventPopUp, not to this class's EventPopUp, which only logs.
		AndroidManager.Instance.EventPopUp(title, message);
	}

	public void EventPopUp(string title, string message)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to open pop-up dialog");
	}

	public void EventDialog(string title, string message)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to open dialog");
	}

	public void EventOpenAppStore()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to open app store game page");
	}

	public void EventGetLocale()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to get locale information from user");
	}

	public void CreateBanner()
	{
		// Any nonzero noAds value suppresses the banner. Reading GameManager.Instance creates and
		// initializes GameManager if it does not exist yet.
		if(GameManager.Instance.noAds == 0)
		{
			ProjectManager.DebugMessage("iOSManager: attempting to create banner");
		}
	}

	public void DestroyBanner()
	{
		if(GameManager.Instance.noAds == 0)
		{
			ProjectManager.DebugMessage("iOSManager: attempting to destroy banner");
		}
	}

	/// <summary>
	/// Loading is not gated on noAds; only ShowIntersticial checks it.
	/// </summary>
	public void LoadIntersticial()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to load intersticial advertisement");
	}

	public void ShowIntersticial()
	{
		if(GameManager.Instance.noAds == 0)
		{
			ProjectManager.DebugMessage("iOSManager: attempting to show intersticial advertisement");
		}
	}

	public void LoadVideo()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to load video advertisement");
	}

	/// <summary>
	/// Unlike banners and interstitials, video calls are not checked against noAds.
	/// </summary>
	public void ShowVideo()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to show video advertisement");
	}
}
