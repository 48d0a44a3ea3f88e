/*
 * Connects the game to Android in-app billing, Google Play Services and AdMob through a single
 * persistent MonoBehaviour, and turns purchase results into saved changes on GameManager. Billing
 * runs as a chain of events: Connect leads to OnBillingConnected, which asks for product details;
 * OnRetrieveProductsFinised then sets the flags that let ShopUI call RestorePurchases. Consumable
 * packs are credited only when a consume succeeds, so a purchase is always followed by a Consume
 * call. The static billing handlers write through the cached instance, so they rely on the
 * Instance getter having run first.
 */
using UnityEngine;
using System.Collections;

public class AndroidManager : MonoBehaviour {
	
	/// <summary>
	/// Cached singleton; the static billing callbacks dereference it, so it must be set before
	/// billing events arrive.
	/// </summary>
	private static AndroidManager instance = null; 

	/// <summary>
	/// Guards AwakeManager so that event handlers are not subscribed twice.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// Becomes true only after product details load; RestorePurchases does nothing until then.
	/// </summary>
	private bool loadedProducts;
	/// <summary>
	/// Set along with loadedProducts; ShopUI.Start reads it through NeedUnlock to decide whether to
	/// run RestorePurchases.
	/// </summary>
	private bool needUnlock;
	private string leaderboardId = "YOUR_LEADERBOARD_ID";

	public GoogleMobileAdBanner banner = null;

	/// <summary>
	/// Looks up an existing component in the scene first. A component found there is returned as
	/// is, and AwakeManager runs here only for a newly created one.
	/// </summary>
	public static AndroidManager Instance
	{
		get
		{
			if(!instance)
			{
				instance = Object.FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
				if(!instance)
				{
					// A new object is kept across scene loads so the billing, ads and Play
					// connections live for the whole session.
					instance = new GameObject("AndroidManager").AddComponent<AndroidManager>();
					DontDestroyOnLoad(instance.gameObject);
					if(!instance.initialized) instance.AwakeManager();
				}
			}
			if(!instance) ProjectManager.DebugMessage("AndroidManager: SINGLETON INSTANCE ERROR");
			return instance;
		}
	}
	
	public bool NeedUnlock
	{
		get { return needUnlock; }
		set { needUnlock = value; }
	}
	
	/// <summary>
	/// Starts billing, Google Play and AdMob once; calls after the first return without doing
	/// anything.
	/// </summary>
	public void AwakeManager()
	{
		if(!initialized)
		{
			initialized = true;

			loadedProducts = false;

			InitializeBilling();

			InitializeGooglePlay();

			InitializeAdMob();
		}
	}

	private void InitializeBilling()
	{
		//initializate the events
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		
		AndroidInAppPurchaseManager.Client.Connect();

		AndroidInAppPurchaseManager.Client.AddProduct(ProjectManager.coinsLow_Name);
		AndroidInAppPurchaseManager.Client.AddProduct(ProjectManager.coinsNormal_Name);
		AndroidInAppPurchaseManager.Client.AddProduct(ProjectManager.coinsHigh_Name);
		AndroidInAppPurchaseManager.Client.AddProduct(ProjectManager.surprise_Name);
		AndroidInAppPurchaseManager.Client.AddProduct(ProjectManager.unlockAll_Name);
		ProjectManager.DebugMessage("AndroidManager: android billing initialized successfully");
	}
	
	private void InitializeGooglePlay()
	{
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		GooglePlayConnection.Instance.Connect();
		ProjectManager.DebugMessage("AndroidManager: android google play services initialized successfully");
	}
	
	private void InitializeAdMob()
	{
		// The banner, interstitial and rewarded unit ids all come from ProjectManager; keyword and
		// child-directed flags are set once here.
		AndroidAdMob.Client.Init(ProjectManager.bannerId);
		AndroidAdMob.Client.SetInterstisialsUnitID(ProjectManager.intersticialId);
		AndroidAdMob.Client.SetRewardedVideoAdUnitID(ProjectManager.rewardedId);
		AndroidAdMob.Client.AddKeyword("game");
		AndroidAdMob.Client.TagForChildDirectedTreatment(false);
		// Each closed rewarded video grants coins in HandleOnRewardedVideoAdClosed.
		AndroidAdMobController.Instance.OnRewardedVideoAdClosed += HandleOnRewardedVideoAdClosed;
	}

	/// <summary>
	/// Ids not listed in the switch are ignored. For the four consumable packs, a pack already in
	/// the inventory is consumed rather than bought again, and that consume credits its reward
	/// through OnProductConsumed.
	/// </summary>
	public void PurchaseProduct(string id)
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to purchase product id " + id);
		switch(id)
		{
			case "tom_spaghetti_coinssilverpack":
			case "tom_spaghetti_coinsgoldpack":
			case "tom_spaghetti_coinsplatiniumpack":
			case "tom_spaghetti_rubypack":
				if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(id)) AndroidInAppPurchaseManager.Client.Consume(id);
				else AndroidInAppPurchaseManager.Client.Purchase(id);
			break;
			
			// Unlock-all and no-ads go straight to Purchase; their rewards are applied in
			// OnProcessingPurchasedProduct.
			case "tom_spaghetti_unlockall":
			case "tom_spaghetti_noads":
				AndroidInAppPurchaseManager.Client.Purchase(id);
			break;
		}
	}
	
	/// <summary>
	/// Consumes every consumable pack still owned, which credits it through
	/// OnProcessingConsumeProduct, then reapplies the owned permanent unlock. Unlock-all takes
	/// precedence, because it also sets noAds.
	/// </summary>
	public void RestorePurchases()
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to restore purchases");
		if(loadedProducts)
		{
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("tom_spaghetti_coinssilverpack")) AndroidInAppPurchaseManager.Client.Consume("tom_spaghetti_coinssilverpack");
				
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("tom_spaghetti_coinsgoldpack")) AndroidInAppPurchaseManager.Client.Consume("tom_spaghetti_coinsgoldpack");
				
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("tom_spaghetti_coinsplatiniumpack")) AndroidInAppPurchaseManager.Client.Consume("tom_spaghetti_coinsplatiniumpack");
				
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("tom_spaghetti_rubypack")) AndroidInAppPurchaseManager.Client.Consume("tom_spaghetti_rubypack");

			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("tom_spaghetti_unlockall"))
			{
				GameManager gm = GameManager.Instance;
				// 9999999 is the count the shop checks against to stop selling more of these
				// items.
				gm.totalSunrise = 9999999;
				gm.totalFreeze = 9999999;
				gm.totalSurprise = 9999999;
				gm.totalBullets = 9999999;
				gm.totalLittle = 9999999;
				gm.noAds = 1;
				for(int i = 0; i < gm.unlockSkin.Length; i++)
				{
					gm.unlockSkin[i] = 1;
				}
				gm.SaveData();
				// Needs an active object named ShopUI in the scene so the skin buttons switch from
				// buy to equip.
				ShopUI ui = GameObject.Find("ShopUI").GetComponent<ShopUI>();
				ui.UnlockAll();
			}else if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("tom_spaghetti_noads"))
			{
				GameManager gm = GameManager.Instance;
				gm.noAds = 1;
				gm.SaveData();
			}
		}
	}

	//billing event 
	private static void OnBillingConnected(BillingResult result)
	{
		// The handler removes itself, so it handles only the first setup result.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.IsSuccess) 
		{
			ProjectManager.DebugMessage("AndroidManager: billing module connected successfully");
			// Only a successful setup goes on to the product-details request; a failure only logs.
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		} 
		else 
		{
			ProjectManager.DebugMessage("AndroidManager: billing module connection failed");
		}
	}
	private static void OnRetrieveProductsFinised(BillingResult result)
	{
		// A one-shot handler like OnBillingConnected. On failure the flags stay false and
		// restoring stays disabled.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		if(result.IsSuccess) 
		{
			instance.loadedProducts = true;
			instance.needUnlock = true;
		}
		ProjectManager.DebugMessage("Connection Response: " + result.Response.ToString() + " " + result.Message);
	}

	/// <summary>
	/// Fires after Consume succeeds, shows a native dialog with the SKU and the raw purchase JSON,
	/// then credits the pack.
	/// </summary>
	private static void OnProductConsumed(BillingResult result) 
	{
		if(result.IsSuccess) 
		{
			AndroidMessage.Create("Product Consumed", result.Purchase.SKU + "\n Full Response: " + result.Purchase.OriginalJson);
			OnProcessingConsumeProduct(result.Purchase);
		}
		ProjectManager.DebugMessage("AndroidManager: consume Response: " + result.Response.ToString() + " " + result.Message);
	}
	
	/// <summary>
	/// Shows the purchase in a native dialog and hands successful purchases on; failures are only
	/// logged.
	/// </summary>
	private static void OnProductPurchased(BillingResult result) 
	{
		if (result.IsSuccess) 
		{
			AndroidMessage.Create("Product Purchased", result.Purchase.SKU + "\n Full Response: " + result.Purchase.OriginalJson);
			OnProcessingPurchasedProduct(result.Purchase);
		}
		ProjectManager.DebugMessage("AndroidManager: purchased Response: " + result.Response.ToString() + " " + result.Message);
	}
	
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) 
	{
		ProjectManager.DebugMessage("AndroidManager: processed purchase: " + purchase);
		GameManager gm = GameManager.Instance;
		// Consumable packs are not rewarded here: they are consumed at once, and the reward comes
		// from the consume callback.
		switch(purchase.SKU)
		{
			case "tom_spaghetti_coinssilverpack":
			case "tom_spaghetti_coinsgoldpack":
			case "tom_spaghetti_coinsplatiniumpack":
			case "tom_spaghetti_rubypack":
				AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
			break;
			
			case "tom_spaghetti_unlockall":
				gm.totalSunrise = 9999999;
				gm.totalFreeze = 9999999;
				gm.totalSurprise = 9999999;
				gm.totalBullets = 9999999;
				gm.totalLittle = 9999999;
				gm.noAds = 1;
				for(int i = 0; i < gm.unlockSkin.Length; i++)
				{
					gm.unlockSkin[i] = 1;
				}
				gm.SaveData();
				// As in RestorePurchases, this needs a ShopUI object in the scene.
				ShopUI ui = GameObject.Find("ShopUI").GetComponent<ShopUI>();
				ui.UnlockAll();
			break;
				
			case "tom_spaghetti_noads":
				gm.noAds = 1;
				gm.SaveData();
			break;
		}
	}
	
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) 
	{
		ProjectManager.DebugMessage("AndroidManager: processed purchase: " + purchase);
		GameManager gm = GameManager.Instance;
		// Adds the pack size from ProjectManager; for example, with coinsLow_Units at 100, a
		// consumed silver pack raises totalCoins by 100. Each branch saves right away.
		switch(purchase.SKU)
		{
			case "tom_spaghetti_coinssilverpack":
				gm.totalCoins += ProjectManager.coinsLow_Units;
				gm.SaveData();
			break;
				
			case "tom_spaghetti_coinsgoldpack":
				gm.totalCoins += ProjectManager.coinsNormal_Units;
				gm.SaveData();
			break;
				
			case "tom_spaghetti_coinsplatiniumpack":
				gm.totalCoins += ProjectManager.coinsHigh_Units;
				gm.SaveData();
			break;
				
			case "tom_spaghetti_rubypack":
				gm.totalSurprise += ProjectManager.surprise_Units;
				gm.SaveData();
			break;
		}
	}

	//google leaderboard
	public void ShowLeaderboardUI()
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to show leaderboard interface");
		GooglePlayManager.Instance.ShowLeaderBoardsUI();
	}
	
	/// <summary>
	/// Subscribes before submitting; OnScoreSubmited unsubscribes, so each call is paired with one
	/// result.
	/// </summary>
	public void SetLeaderboardScore(string id, float score)
	{
		// The "00" format pads and rounds for the log only, so 5.4 shows as 05.
		ProjectManager.DebugMessage("AndroidManager: attempting to report score: " + score.ToString("00") + " to leaderboard id: " + id);
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
		// The cast truncates toward zero, so 12.9 is submitted as 12.
		GooglePlayManager.Instance.SubmitScoreById(id, (long)score);
	}
	
	private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if(result.IsSuccess)
		{
			ProjectManager.DebugMessage("AndroidManager: connected to Google Play Services successfully");
		}
		else
		{
			ProjectManager.DebugMessage("AndroidManager: failed to connect to Google Play Services. Error: " + result.code);
		}
	}
	
	private void OnScoreSubmited(GP_LeaderboardResult result)
	{
		GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
		string leaderboardID = result.Leaderboard.Id;
		string msg = result.Message;
		ProjectManager.DebugMessage("AndroidManager: Score Submit Result for leaderboard " + leaderboardID + " :" + msg);
	}
	
	//popup message
	public void EventPopUp(string title, string message)
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to open pop-up dialog");
		AndroidMessage.Create(title, message);
	}
	
	//advertisement
	public void AndroidCreateBanner()
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to create banner");
		// No banner is made while noAds is set; the handle is kept so AndroidDestroyBanner can
		// remove it.
		if(GameManager.Instance.noAds == 0) banner = AndroidAdMob.Client.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
	}
	
	public void AndroidDestroyBanner()
	{
		ProjectManager.DebugMessage("AndroidManager: destroying created banner");
		// Clearing the field makes a second call do nothing.
		if(banner != null)
		{
			AndroidAdMob.Client.DestroyBanner(banner.id);
			banner = null;
		}
	}
	
	public void AndroidLoadIntersticial()
	{ 
		ProjectManager.DebugMessage("AndroidManager: attempting to load intersticial advertisement");
		AndroidAdMob.Client.LoadInterstitialAd();
	}
	
	public void AndroidShowIntersticial()
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to show intersticial advertisement");
		// Loading still happens regardless of noAds; only showing is skipped.
		if(GameManager.Instance.noAds == 0) AndroidAdMob.Client.ShowInterstitialAd();
	}

	public void AndroidLoadVideo()
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to load video advertisement");
		AndroidAdMob.Client.LoadRewardedVideo();
	}

	public void AndroidShowVideo()
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to show video advertisement");
		AndroidAdMob.Client.ShowRewardedVideo();
	}

	private void HandleOnRewardedVideoAdClosed()
	{
		ProjectManager.DebugMessage("AndroidManager: video advertisement showed and closed");
		// Adds a fixed 500 coins per close and saves at once.
		GameManager.Instance.totalCoins += 500;
		GameManager.Instance.SaveData();
	}
	
	//social
	public void SocialNativeScreenshot(string text, GameObject[] disableObjects, GameObject[] enableObjects)
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to share a screenshot to Native");
		// Runs as a coroutine because the capture has to wait for the frame to finish rendering.
		StartCoroutine(PostScreenshot(text, disableObjects, enableObjects));
	}

	public void OpenRatePage()
	{
		AndroidNativeUtility.OpenAppRatingPage("market://details?id=com.BelviTra.TomSpaghetti");
	}
	
	/// <summary>
	/// Hides and shows the given objects, captures the full screen, restores their previous active
	/// states in reverse, and then shares the texture through a native share intent. Null arrays
	/// are skipped.
	/// </summary>
	private IEnumerator PostScreenshot(string text, GameObject[] disableObjects, GameObject[] enableObjects) 
	{
		ProjectManager.DebugMessage("AndroidManager: attempting to share a screenshot by Native");
		if(disableObjects != null)
		{
			for(int i = 0; i < disableObjects.Length; i++)
			{
				disableObjects[i].SetActive(false);
			}
		}
		if(enableObjects != null)
		{
			for(int i = 0; i < enableObjects.Length; i++)
			{
				enableObjects[i].SetActive(true);
			}
		}
		// ReadPixels must run after rendering finishes, or the toggled objects would not be in the
		// captured image.
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		// RGB24 with no mipmaps, at the current screen size.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		if(enableObjects != null)
		{
			for(int i = 0; i < enableObjects.Length; i++)
			{
				enableObjects[i].SetActive(false);
			}
		}
		if(disableObjects != null)
		{
			for(int i = 0; i < disableObjects.Length; i++)
			{
				disableObjects[i].SetActive(true);
			}
		}
		// Apply uploads the pixels that were read before the texture is shared.
		tex.Apply();
		AndroidSocialGate.StartShareIntent("Share", text, tex, string.Empty);
		// The texture is destroyed right after the share call returns.
		Destroy(tex);
	}
}
