/*
 * Wraps the Facebook SDK in a lazily created singleton component that survives scene loads. The
 * first access to Instance finds or creates the object, and a newly created one runs AwakeManager,
 * which requests FB.Init once. The login methods hand the caller's callback straight to the SDK. A
 * successful feed share credits ProjectManager.shareAmount coins to GameManager and saves them at
 * once.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Facebook.Unity;

public class FbManager : MonoBehaviour
{
	private static FbManager instance = null;

	bool initialized;
	string appLink;
	bool facebookIsInitialized;

	/// <summary>
	/// An FbManager already in the scene is reused as is. Only an object created here is marked
	/// DontDestroyOnLoad and initialized, so a scene-placed instance is not initialized by this
	/// getter.
	/// </summary>
	public static FbManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(FbManager)) as FbManager;
				if (!instance)
				{
					GameObject obj = new GameObject("FbManager");
					instance = obj.AddComponent<FbManager>();
					DontDestroyOnLoad(instance.gameObject);
					if(!instance.initialized)
					{
						instance.AwakeManager();
					}
				}
			}
			if(!instance)
			{
				ProjectManager.DebugMessage("FbManager: SINGLETON INSTANCE ERROR");
			}
			return instance;
		}
	}

	/// <summary>
	/// Needs both SDK initialization and a logged-in user, so it reads false while FB.Init is still
	/// pending.
	/// </summary>
	public bool FacebookLogged
	{
		get
		{
			return FB.IsInitialized && FB.IsLoggedIn;
		}
	}

	/// <summary>
	/// The initialized flag turns repeated calls into no-ops, so FB.Init is requested at most once
	/// per component.
	/// </summary>
	public void AwakeManager()
	{
		if(!initialized)
		{
			initialized = true;
			InitializeFacebook();
		}
	}

	void InitializeFacebook()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to initialize Facebook");
		if(!facebookIsInitialized)
		{
			FB.Init(this.FacebookOnInitComplete, this.FacebookOnHideUnity);
			// Set as soon as initialization is requested, not when FacebookOnInitComplete fires;
			// check FB.IsInitialized for the real state.
			facebookIsInitialized = true;
		}
	}

	public void FacebookReadConnect(FacebookDelegate<ILoginResult> callback)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to connect user to Facebook");
		var perms = new List<string>(){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions(perms, callback);
	}

	public void FacebookPublishConnect(FacebookDelegate<ILoginResult> callback)
	{
		ProjectManager.DebugMessage("iOSManager: attempting to connect user to Facebook");
		var perms = new List<string>(){"publish_actions"};
		FB.LogInWithPublishPermissions(perms, callback);
	}

	public void FacebookImageFeed()
	{
		ProjectManager.DebugMessage("iOSManager: attempting to share on Facebook feed");
		// Picks one of seven random image links through GetFeedImage, so repeated shares can show
		// different pictures. System.Uri throws if either link is not a valid absolute URI.
		FB.FeedShare(string.Empty, new System.Uri(ProjectManager.fbFeedLink), ProjectManager.fbFeedTitle,
			ProjectManager.fbFeedCaption, ProjectManager.fbFeedDescription, new System.Uri(ProjectManager.GetFeedImage()), string.Empty, FacebookImageFeedCallback);
	}

	void FacebookOnInitComplete()
	{
		ProjectManager.DebugMessage("OnInitCompleteCalled IsLoggedIn=" + FB.IsLoggedIn.ToString() + " and IsInitialized=" + FB.IsInitialized.ToString());
		if(AccessToken.CurrentAccessToken != null)
		{
			ProjectManager.DebugMessage(AccessToken.CurrentAccessToken.ToString());
		}
	}

	void FacebookOnHideUnity(bool isGameShown)
	{
		ProjectManager.DebugMessage("iOSManager: FacebookOnHideUnity isGameShown=" + isGameShown.ToString());
	}

	void FacebookAppLinkResponse(IAppLinkResult result)
	{
		// A null or empty URL falls back to a fixed site, so appLink is non-empty after any
		// response.
		if(!string.IsNullOrEmpty(result.Url))
		{
			appLink = result.Url;
			ProjectManager.DebugMessage("FbManager: loaded app link: " + appLink);
		}
		else
		{
			appLink = "http://www.studio-games.example";
			ProjectManager.DebugMessage("FbManager: could not load app link, using default website");
		}
	}

	void FacebookImageFeedCallback(IShareResult result)
	{
		// Cancellation is checked before the error text, so a cancelled share never pays out. Only
		// a result with neither grants the coins and persists them through SaveData.
		if(result.Cancelled)
		{
			ProjectManager.DebugMessage("FbManager: share operation cancelled by user");
		}
		else if(!string.IsNullOrEmpty(result.Error))
		{
			ProjectManager.DebugMessage("FbManager: share operation error: " + result.Error);
		}
		else
		{
			ProjectManager.DebugMessage("FbManager: share to Facebook feed with success");
			GameManager.Instance.totalCoins += ProjectManager.shareAmount;
			GameManager.Instance.SaveData();
		}
	}
}
