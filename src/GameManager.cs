/*
 * Keeps the player's persistent state in a lazily created singleton that survives scene loads:
 * progress, coins, item stocks, skins, settings and play time, each mirrored to a PlayerPrefs key.
 * AwakeManager sets defaults, then LoadData replaces them from storage when the AlreadyPlayed key
 * exists, and SaveData writes everything back. AwakeManager also starts a coroutine that downloads
 * the redeem and social code lists, and a repeating timer that stores play time. Setting changes
 * save immediately. Score and code uploads sign their parameters with an MD5 of the values plus
 * ProjectManager.secretKey.
 */
using System.Collections;
using UnityEngine;
using System;

public class GameManager : MonoBehaviour
{
	private static GameManager instance = null;

	public int maxLevel;
	public int bestLevel;
	public int secretLevel;
	public int sound;
	public int music;
	public int totalCoins;
	public int bestCoins;
	public int activeSkin;
	public int totalSunrise;
	public int totalFreeze;
	public int totalLittle;
	public int totalSurprise;
	public int totalBullets;
	/// <summary>
	/// One flag per skin, stored under keys UnlockSkin1 upward. AwakeManager sizes it to six and
	/// unlocks index 0, and LoadData and SaveData loop over its length.
	/// </summary>
	public int[] unlockSkin;
	public int leftHanded;
	public string playerName;
	/// <summary>
	/// Seconds of play, increased every frame in Update. Written every savePlayedTimeRate seconds
	/// and sent with score uploads.
	/// </summary>
	public float playedTime;
	public int popUpShowed;
	public int loggedFacebook;

	public int noAds;
	public int spanish;
	/// <summary>
	/// Kept as 0 or 1 behind the AlreadyPlayed property; it comes from whether the PlayerPrefs key
	/// exists, not from its value.
	/// </summary>
	private int alreadyPlayed;

	bool initialized;
	GUIStyle style;

	WWW hs_get;
	/// <summary>
	/// codes holds the redeem list. socialCodes holds the social list, and unlockType holds, at the
	/// same index, the second value of each social pair. All three are filled by GetOnlineCodes and
	/// stay unchanged until a download succeeds.
	/// </summary>
	public int[] codes;
	public int[] socialCodes;
	public int[] unlockType;

	/// <summary>
	/// Scratch arrays shared by both parsing passes in GetOnlineCodes; the social pass overwrites
	/// the redeem pass's contents.
	/// </summary>
	string[] auxData;
	int[] auxCodes;
	int[] auxUsed;

	public int losesCount;
	public int losesStarWars;

	/// <summary>
	/// LoadData sets this to 0 and nothing shown here changes it, so IsSpanish reads false even
	/// after SwitchLanguage toggles spanish.
	/// </summary>
	int isSpanish;

	public static GameManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				if (!instance)
				{
					GameObject obj = new GameObject("GameManager");
					instance = obj.AddComponent<GameManager>();
					// Only a newly created manager gets the console component; one found in the
					// scene is returned as is and not initialized here.
					instance.gameObject.AddComponent<DebugConsole>(); // Add console script.
					DontDestroyOnLoad(instance.gameObject);
					if(!instance.initialized)
					{
						instance.AwakeManager();
					}
				}
			}
			if(!instance)
			{
				ProjectManager.DebugMessage("GameManager: SINGLETON INSTANCE ERROR");
			}
			return instance;
		}
	}

	public bool AlreadyPlayed
	{
		get
		{
			return alreadyPlayed == 1;
		}
		set
		{
			alreadyPlayed = value? 1 : 0;
		}
	}

	public bool IsSpanish
	{
		get
		{
			return isSpanish == 1;
		}
	}

	public void AwakeManager()
	{
		if(!initialized)
		{
			initialized = true;
			// Caps rendering at 60 frames per second for the whole application, not just this
			// object.
			Application.targetFrameRate = 60;
			maxLevel = 0;
			bestLevel = 0;
			sound = 1;
			music = 1;
			totalCoins = 0;
			bestCoins = 0;
			unlockSkin = new int[6];
			unlockSkin[0] = 1;
			playerName = "Player";
			playedTime = 0;
			noAds = 0;
			spanish = 0;
			// Read before LoadData, because LoadData creates the key on a first run. The flag
			// therefore records whether an earlier session had stored it.
			alreadyPlayed = PlayerPrefs.HasKey("AlreadyPlayed") ? 1 : 0;
			style = new GUIStyle();
			style.fontSize = 10;
			style.normal.textColor = Color.yellow;
			// Loading comes before saving so stored values replace the defaults before they are
			// written back. On a first run, ResetData inside LoadData has already saved once.
			LoadData();
			SaveData();
			StartCoroutine(GetOnlineCodes());
			// Invoked by method name, so renaming SavePlayedTime silently stops the timer. With a
			// rate of 10 the first call comes after 10 seconds and then every 10 seconds.
			InvokeRepeating("SavePlayedTime", ProjectManager.savePlayedTimeRate, ProjectManager.savePlayedTimeRate);
		}
	}

	void Update()
	{
		playedTime += Time.deltaTime;
	}

	/// <summary>
	/// Writes only the time key and does not flush; the value reaches disk with the next
	/// PlayerPrefs.Save, for example through SaveData.
	/// </summary>
	void SavePlayedTime()
	{
		PlayerPrefs.SetFloat("PlayedTime",playedTime);
	}

	/// <summary>
	/// Missing individual keys read as 0 or an empty string, the PlayerPrefs defaults.
	/// </summary>
	public void LoadData()
	{
		if (PlayerPrefs.HasKey("AlreadyPlayed"))
		{
			maxLevel = PlayerPrefs.GetInt("MaxLevel");
			bestLevel = PlayerPrefs.GetInt("BestLevel");
			secretLevel = PlayerPrefs.GetInt("SecretLevel");
			sound = PlayerPrefs.GetInt("Sound");
			music = PlayerPrefs.GetInt("Music");
			totalCoins = PlayerPrefs.GetInt("TotalCoins");
			bestCoins = PlayerPrefs.GetInt("BestCoins");
			activeSkin = PlayerPrefs.GetInt("ActiveSkinID");
			totalSunrise = PlayerPrefs.GetInt("SunriseAmount");
			totalFreeze = PlayerPrefs.GetInt("FreezeAmount");
			totalLittle = PlayerPrefs.GetInt("LittleAmount");
			totalSurprise = PlayerPrefs.GetInt("SurpriseAmount");
			leftHanded = PlayerPrefs.GetInt("LeftHanded");
			playerName = PlayerPrefs.GetString("PlayerName");
			playedTime = PlayerPrefs.GetFloat("PlayedTime");
			popUpShowed = PlayerPrefs.GetInt("PopUpShowed");
			totalBullets = PlayerPrefs.GetInt("TotalBullets");
			loggedFacebook = PlayerPrefs.GetInt("LoggedFacebook");
			noAds = PlayerPrefs.GetInt("NoAds");
			spanish = PlayerPrefs.GetInt("Spanish");
			for(int i=0; i<unlockSkin.Length; i++)
			{
				unlockSkin[i] = PlayerPrefs.GetInt("UnlockSkin" + (i+1));
			}
		}
		else
		{
			// On a first run the marker key is created, and ResetData zeroes level, secret level
			// and skin, then saves the defaults AwakeManager set.
			PlayerPrefs.SetInt("AlreadyPlayed",1);
			ResetData();
		}
		// Runs after either branch, so the loaded Spanish setting is dropped in memory and the
		// next SaveData stores 0.
		spanish = 0; // Language is by default in english!
		isSpanish = 0;
	}

	public void SaveData()
	{
		if(!PlayerPrefs.HasKey("FirstTime"))
		{
			PlayerPrefs.SetInt("FirstTime",1);
		}
		PlayerPrefs.SetInt("MaxLevel",maxLevel);
		PlayerPrefs.SetInt("BestLevel",bestLevel);
		PlayerPrefs.SetInt("SecretLevel",secretLevel);
		PlayerPrefs.SetInt("Sound",sound);
		PlayerPrefs.SetInt("Music",music);
		PlayerPrefs.SetInt("TotalCoins",totalCoins);
		PlayerPrefs.SetInt("BestCoins",bestCoins);
		PlayerPrefs.SetInt("ActiveSkinID",activeSkin);
		PlayerPrefs.SetInt("SunriseAmount",totalSunrise);
		PlayerPrefs.SetInt("FreezeAmount",totalFreeze);
		PlayerPrefs.SetInt("LittleAmount",totalLittle);
		PlayerPrefs.SetInt("SurpriseAmount", totalSurprise);
		PlayerPrefs.SetInt("LeftHanded",leftHanded);
		PlayerPrefs.SetString("PlayerName",playerName);
		PlayerPrefs.SetFloat("PlayedTime",playedTime);
		PlayerPrefs.SetInt("PopUpShowed",popUpShowed);
		PlayerPrefs.SetInt("TotalBullets",totalBullets);
		PlayerPrefs.SetInt("LoggedFacebook",loggedFacebook);
		PlayerPrefs.SetInt("NoAds",noAds);
		PlayerPrefs.SetInt("Spanish",spanish);
		for(int i=0; i<unlockSkin.Length; i++)
		{
			PlayerPrefs.SetInt("UnlockSkin" + (i+1),unlockSkin[i]);
		}
		// Flushes every key set above, including any written earlier by SavePlayedTime.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Clears only level, secret level, active skin and the played flag; coins, items, settings and
	/// unlocked skins are kept.
	/// </summary>
	public void ResetData()
	{
		maxLevel = 0;
		secretLevel = 0;
		activeSkin = 0;
		alreadyPlayed = 0;
		SaveData();
	}

	public void ResetProgress()
	{
		// Unlike ResetData, this leaves maxLevel at 1 rather than 0.
		maxLevel = 1;
		secretLevel = 0;
		SaveData();
	}

	public void SoundOn()
	{
		sound = 1;
		SaveData();
	}

	public void SoundOff()
	{
		sound = 0;
		SaveData();
	}

	public void MusicOn()
	{
		music = 1;
		SaveData();
	}

	public void MusicOff()
	{
		music = 0;
		SaveData();
	}

	public void SwitchLanguage()
	{
		// Any value other than 0 becomes 0, so a stored 2 switches to 0, not 1.
		spanish = spanish==0? 1 : 0;
		SaveData();
	}

	public void SetLeftHanded(bool state)
	{
		leftHanded = state? 1 : 0;
		SaveData();
	}

	/// <summary>
	/// Routed straight to AndroidManager, not through iOSManager.
	/// </summary>
	public void OpenRatePage()
	{
		AndroidManager.Instance.OpenRatePage();
	}

	public void ShowPopUp(string title, string message)
	{
		AndroidManager.Instance.EventPopUp(title, message);
	}

	/// <summary>
	/// Must be started with StartCoroutine. The hash covers name and score plus the secret key but
	/// not level or time: for name "Ann" and score 120 it hashes "Ann120" followed by the key. The
	/// time uses invariant culture with three decimals, so 12.5 seconds is sent as 12.500 whatever
	/// the device locale. Errors are only logged.
	/// </summary>
	public IEnumerator HallSetScore(string name, int score, int level)
	{
		ProjectManager.DebugMessage("GameManager: trying to upload to MySQL the following data. Name: " + name + ". Score: " + score + ". Level: " + level);
		string hash = MD5.Md5Sum(name + score + ProjectManager.secretKey);
		string post_url = ProjectManager.addScoreURL + "name=" + WWW.EscapeURL(name) + "&score=" + WWW.EscapeURL(score.ToString()) + "&level=" + WWW.EscapeURL(level.ToString())
			+ "&time=" + playedTime.ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + "&hash=" + hash;
		ProjectManager.DebugMessage(post_url);

		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url); // Post the URL to the site and create a download object to get the result.
		yield return hs_post; // Wait until the download is done.
		if(hs_post.error != null)
		{
		    ProjectManager.DebugMessage("There was an error posting the high score: " + hs_post.error);
		}
		else
		{
			ProjectManager.DebugMessage("It should be uploaded successfully. Returned: " + hs_post.text);
		}
		ProjectManager.DebugMessage("Se ha enviado: " + post_url);
	}

	/// <summary>
	/// Goes through iOSManager, which forwards the int score, widened to float, to AndroidManager.
	/// </summary>
	public void HallSetScoreiOS(int score)
	{
		ProjectManager.DebugMessage("GameManager: trying to upload to iOS leaderboard the score: " + score);
		iOSManager.Instance.CenterSetLeaderboardScore(ProjectManager.leaderboardId, score);
	}

	IEnumerator GetOnlineCodes()
	{
		Debug.Log("HOLA");
		int counter = 0;
		hs_get = new WWW(ProjectManager.codesURL);
		yield return hs_get;
		// On a network error or an empty body the previous codes array is kept and the social
		// download still runs.
		if(hs_get.error != null || hs_get.text == string.Empty)
		{
			ProjectManager.DebugMessage("GameManager: error trying to download data (error: " + hs_get.error);
		}
		else
		{
			ProjectManager.DebugMessage(hs_get.text);
			// The body is read as comma-separated entries, and the final entry after the last
			// comma is dropped. For "12,0,34,1," the split gives five parts, auxData keeps four,
			// and the loop stores codes 12 and 34 with second values 0 and 1.
			string[] normalized = hs_get.text.Split(new string[]{ "," }, StringSplitOptions.None);
			this.auxData = new string[normalized.Length-1];
			for(int i=0; i<this.auxData.Length; i++)
			{
				this.auxData[i] = normalized[i];
			}

			auxCodes = new int[auxData.Length/2];
			auxUsed = new int[auxData.Length/2];

			bool even = false;
			for(int i=0; i<auxData.Length; i++)
			{
				int aux = 0;
				if(!int.TryParse(auxData[i], out aux))
				{
					// TryParse leaves aux at 0, so the pair's value becomes 0, and the entry loses
					// its first character for the re-parse below.
					auxData[i] = auxData[i].Remove(0,1);
				}
				if(!even)
				{
					auxCodes[counter] = aux;
				}
				else
				{
					auxUsed[counter] = aux;
					counter++;
				}
				even = !even;
			}

			codes = new int[auxCodes.Length];
			for(int i=0; i<codes.Length; i++)
			{
				codes[i] = auxCodes[i];
			}

			if(auxData.Length > 0)
			{
				// Re-parses only the first entry, so a single leading non-digit, as in "x12",
				// still yields 12 in codes[0].
				codes[0] = int.Parse(auxData[0]);
			}
			Debug.Log("GameManager: loaded " + codes.Length + " redeem codes");
		}

		// The social list uses the same pair format, but here the second value of each pair is
		// kept in unlockType.
		counter = 0;
		WWW social_get = new WWW(ProjectManager.socialCodesURL);
		yield return social_get;
		if(social_get.error != null || social_get.text == string.Empty)
		{
			ProjectManager.DebugMessage("GameManager: error trying to download data (error: " + social_get.error);
		}
		else
		{
			ProjectManager.DebugMessage(social_get.text);
			string[] normalized = social_get.text.Split(new string[]{ "," }, StringSplitOptions.None);
			this.auxData = new string[normalized.Length-1];
			for(int i=0; i<this.auxData.Length; i++)
			{
				this.auxData[i] = normalized[i];
			}


			auxCodes = new int[auxData.Length/2];
			auxUsed = new int[auxData.Length/2];
			
			bool even = false;
			for(int i=0; i<auxData.Length; i++)
			{
				int aux = 0;
				if(!int.TryParse(auxData[i], out aux))
				{
					auxData[i] = auxData[i].Remove(0,1);
				}
				if(!even)
				{
					auxCodes[counter] = aux;
				}
				else
				{
					auxUsed[counter] = aux;
					counter++;
				}
				even = !even;
			}
			
			socialCodes = new int[auxCodes.Length];
			for(int i=0; i<socialCodes.Length; i++)
			{
				socialCodes[i] = auxCodes[i];
			}

			unlockType = new int[auxUsed.Length];
			for(int i=0; i<unlockType.Length; i++)
			{
				unlockType[i] = auxUsed[i];
			}
			
			if(auxData.Length > 0)
			{
				socialCodes[0] = int.Parse(auxData[0]);
			}

			if(auxData.Length > 1)
			{
				// Same re-parse for the first pair's second value, stripped above if it had a
				// leading character.
				unlockType[0] = int.Parse(auxData[1]);
			}

			Debug.Log("GameManager: loaded " + socialCodes.Length + " redeem codes");
		}
	}

	/// <summary>
	/// Fire-and-forget: the caller gets no result, and failures are only logged.
	/// </summary>
	public void SetCodeUsed(string code)
	{
		StartCoroutine(SetOnlineCode(code));
	}

	public void SetSocialCode(string code)
	{
		StartCoroutine(SetOnlineSocialCode(code));
	}

	IEnumerator SetOnlineCode(string code)
	{
		string hash = MD5.Md5Sum(code + ProjectManager.secretKey);
		// codeUsedURL carries no '?', so it is added here, unlike addScoreURL, which already ends
		// in one.
		string post_url = ProjectManager.codeUsedURL + "?code=" + WWW.EscapeURL(code) + "&hash=" + hash;
		ProjectManager.DebugMessage(post_url);
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url); // Post the URL to the site and create a download object to get the result.
		yield return hs_post; // Wait until the download is done.
		if(hs_post.error != null)
		{
			ProjectManager.DebugMessage("There was an error posting the high score: " + hs_post.error);
		}
		else
		{
			ProjectManager.DebugMessage("It should be uploaded successfully. Returned: " + hs_post.text);
		}
		ProjectManager.DebugMessage("Se ha enviado: " + post_url);
	}

	IEnumerator SetOnlineSocialCode(string code)
	{
		// Signed the same way as SetOnlineCode, with the hash over the code plus the secret key.
		string hash = MD5.Md5Sum(code + ProjectManager.secretKey);
		string post_url = ProjectManager.socialCodeUsedURL + "?code=" + WWW.EscapeURL(code) + "&hash=" + hash;
		ProjectManager.DebugMessage(post_url);
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url); // Post the URL to the site and create a download object to get the result.
		yield return hs_post; // Wait until the download is done.
		if(hs_post.error != null)
		{
			ProjectManager.DebugMessage("There was an error posting the high score: " + hs_post.error);
		}
		else
		{
			ProjectManager.DebugMessage("It should be uploaded successfully. Returned: " + hs_post.text);
		}
		ProjectManager.DebugMessage("Se ha enviado: " + post_url);
	}
}
