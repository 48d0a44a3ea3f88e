/*
 * Runs the main menu scene: Start loads saved data, starts the menu music, puts every panel in its
 * first state and fades in from black. Each button handler then changes the state field and turns
 * panel GameObjects on or off. Update reads the shared flags options, needMenu and menuCounter to
 * animate the option items and the background. It also reads fadeEnabled and intro to run the
 * fade. Scene changes first call SetFade and load the next scene after fadeDuration, so the fade
 * to black can finish. The Facebook login callback leads to UserCallback, which stores the player
 * name and saves.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using ChartboostSDK;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{
	// Enumerado para el estado del menú
	public enum MenuState
	{
		DEFAULT,
		SETTINGS,
		CREDITS,
		SHOP
	}

	[Header("Settings")]
	public MenuState state;

	/// <summary>
	/// musicClips uses fixed slots: 0 for the menu, options and leaderboard, 1 for credits and 2
	/// for the shop. It therefore needs at least three entries.
	/// </summary>
	[Header("References")]
	public AudioClip[] musicClips;
	public AudioSource musicSource;
	[Header("External References")]
	public GameObject defaultObject;
	public GameObject optionsObject;
	public GameObject resetObject;
	public GameObject creditsObject;
	public GameObject shopObject;
	public GameObject leaderboardObject;
	public ToggleElement soundToggle;
	public ToggleElement musicToggle;
	public ToggleElement leftHandedToggle;
	public GameObject touchObject;
	public AudioSource tomSource;

	[Header("Fade")]
	public Image fadeImage;
	public float fadeDuration;

	[Header("Facebook")]
    public GameObject facebookObject;
    public GameObject buttons;

	[Header("Player Name")]
    public Text playerNameText;

	[Header("Motion")]
    public AnimationCurve menuCurveX;
    public AnimationCurve menuCurveY;
    public float menuDuration;
    public Transform[] optionsTrans;
    public Image menuBackgroundImage;
    public float menuBackgroundAlpha;

	[Header("DontDestroy")]
	public GameObject[] dontDestroyObjects;
	public GameObject tomObject;

	/// <summary>
	/// Records whether credits were open when the shop was entered, so BackShop returns to credits
	/// rather than to options.
	/// </summary>
	private bool isCredits;

	private GameManager gameManager;
	private iOSManager iosManager;
	private FbManager fbManager;

	/// <summary>
	/// fadeCounter counts seconds into the current fade. intro chooses between fading out from
	/// black, as started in Start, and fading in to black, as started by SetFade.
	/// </summary>
	private float fadeCounter;
    private Color auxColor;
    private bool fadeEnabled;
    private bool intro;
    private bool options;
    /// <summary>
    /// menuCounter counts seconds into the scale animation. needMenu stays set while it runs, and
    /// options chooses whether it plays forwards (opening) or in reverse (closing).
    /// </summary>
    private float menuCounter;
    private bool needMenu;
    /// <summary>
    /// Set only by DirectlyShop, so BackShop knows to go straight back to the default menu.
    /// </summary>
    private bool directlyShop; 

	[Header("Translate")]
    public Text languageText;

	// Use this for initialization
	void Start()
    {
        // Every handler below relies on these cached singletons, so they are filled first.
        gameManager = GameManager.Instance;
        iosManager = iOSManager.Instance;
        fbManager = FbManager.Instance;

        // Saved data must be loaded before the music, language and toggle values are read from
        // gameManager below.
        gameManager.LoadData();

        // Testing Chartboost.
        Chartboost.setAutoCacheAds(true);
        Chartboost.setMediation(CBMediation.AdMob, "1.0");

        state = MenuUI.MenuState.DEFAULT;

        // Global FPS.
        Application.targetFrameRate = 60;

		// Music.
		Time.timeScale = 1;
		// Music is on only when the stored value equals 1. Any other value leaves the source
		// silent.
		if (gameManager.music == 1)
		{
			musicSource.clip = musicClips[0];
			musicSource.Play();
		}

		// Reset submenus.
		defaultObject.SetActive(true);
		optionsObject.SetActive(false);
		resetObject.SetActive(false);
		leaderboardObject.SetActive(false);
		shopObject.SetActive(false);
		creditsObject.SetActive(false);

        // The image starts fully black, and Update lowers its alpha to zero over fadeDuration.
        intro = true;
        fadeImage.color = new Color(0, 0, 0, 1);
        fadeEnabled = true;
        fadeImage.gameObject.SetActive(true);

		playerNameText.text = gameManager.playerName;

        if(gameManager.spanish == 1)
        {
            languageText.text = "ESPAÑOL";
        }
        else
        {
            languageText.text = "ENGLISH";
        }

        Invoke("FacebookConnect", 2);

		InitializeValues();
	}

	// Verificar si corresponde mostrar una solicitud para conectarse a Facebook.
    void FacebookConnect()
    {
        // The prompt appears only when neither the live session nor the saved flag shows a login.
        // It replaces the menu buttons until FacebookConnectCompleted brings them back.
        if (!fbManager.FacebookLogged && gameManager.loggedFacebook == 0)
        {
            buttons.SetActive(false);
            facebookObject.SetActive(true);
        }
    }

    // Llamado cuando la solicitud para conectarse a Facebook fue cancelada.
    public void FacebookConnectCompleted()
    {
        facebookObject.SetActive(false);
        buttons.SetActive(true);
    }

	public void OpenRatePage()
    {
        gameManager.OpenRatePage();
    }

	void Update()
	{
			// touchObject is shown only on the default menu. The activeSelf checks avoid calling
			// SetActive every frame.
			if (state != MenuUI.MenuState.DEFAULT)
			{
				if (touchObject.activeSelf)
				{
					touchObject.SetActive(false);
				}
			}
			else
			{
				if (!touchObject.activeSelf)
				{
					touchObject.SetActive(true);
				}
			}
        #region FadeEffect

        if (fadeEnabled)
        {
            // Alpha follows fadeCounter linearly. For example, with fadeDuration 0.5 and
            // fadeCounter 0.25 the alpha is 0.5 in both directions, ending near 0 for the intro or
            // near 1 otherwise.
            if (fadeCounter <= fadeDuration)
            {
                auxColor = fadeImage.color;
                auxColor.a = intro ? 1f - fadeCounter / fadeDuration : fadeCounter / fadeDuration;
                fadeImage.color = auxColor;

                fadeCounter += Time.deltaTime;
            }
            else
            {
                // Only the intro fade turns itself off. A fade started by SetFade leaves the dark
                // image active until the scene load invoked by the caller replaces the scene.
                if (intro)
                {
                    fadeImage.gameObject.SetActive(false);
                    fadeCounter = 0;
                    fadeEnabled = false;
                    intro = false;
                }
            }
        }
        #endregion
        #region MenuMotion

        if (options)
        {
			
            // The background alpha rises at 1/menuDuration per second until it reaches
            // menuBackgroundAlpha. The result is clamped to the 0 to 1 range.
            if(menuBackgroundImage.color.a < menuBackgroundAlpha)
            {
                Color c = menuBackgroundImage.color;
                c.a += Time.deltaTime * (1 / menuDuration);
                c.a = Mathf.Clamp(c.a, 0, 1);
                menuBackgroundImage.color = c;
            }

            if (needMenu)
            {
                // Every item is scaled by the curves sampled at menuCounter/menuDuration, so the
                // curves are read over normalized time from 0 to 1.
                for (int i = 0; i < optionsTrans.Length; i++)
                {
                    Vector3 aux = optionsTrans[i].localScale;
                    aux.x = menuCurveX.Evaluate(menuCounter / menuDuration);
                    aux.y = menuCurveY.Evaluate(menuCounter / menuDuration);
                    aux.z = 1;
                    optionsTrans[i].localScale = aux;
                }

                menuCounter += Time.deltaTime;

                // When the animation ends, the scales are set exactly to one, whatever value the
                // curves end on.
                if (menuCounter >= menuDuration)
                {
                    menuCounter = 0;
                    needMenu = false;

                    for (int i = 0; i < optionsTrans.Length; i++)
                    {
                        optionsTrans[i].localScale = Vector3.one;
                    }
                }
            }
			
        }
        else
        {
			
            if(menuBackgroundImage.color.a > 0)
            {
                Color c =  menuBackgroundImage.color;
                c.a -= Time.deltaTime * (1 / menuDuration);
                c.a = Mathf.Clamp(c.a, 0, 1);
                menuBackgroundImage.color = c;
            }

            if (needMenu)
            {
                for (int i = 0; i < optionsTrans.Length; i++)
                {
                    Vector3 aux = optionsTrans[i].localScale;
                    // The curves are sampled backwards, from 1 towards 0, so closing mirrors
                    // opening. For example, menuDuration 0.4 and menuCounter 0.1 sample the curves
                    // at 0.75.
                    aux.x = menuCurveX.Evaluate((menuDuration - menuCounter) / menuDuration);
                    aux.y = menuCurveY.Evaluate((menuDuration - menuCounter) / menuDuration);
                    aux.z = 1;
                    optionsTrans[i].localScale = aux;
                }

                menuCounter += Time.deltaTime;

                if (menuCounter >= menuDuration)
                {
                    menuCounter = 0;
                    needMenu = false;

                    // Scales return to one even after closing. _SetDefault, invoked menuDuration
                    // after SetDefault, hides the panels at about the same time.
                    for (int i = 0; i < optionsTrans.Length; i++)
                    {
                        optionsTrans[i].localScale = Vector3.one;
                    }
                }
            }
			
        }
        #endregion

		// Escape quits from the default menu and otherwise goes through SetDefault, which does
		// nothing while the reset panel is open.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (state == MenuUI.MenuState.DEFAULT)
			{
                Application.Quit();
			}
			else
			{
                SetDefault();
			}
		}
	}

    // Setear el efecto fade in/out.
    void SetFade()
    {
        // Alpha starts at zero and intro is false, so Update raises it towards one and leaves the
        // image active.
        fadeCounter = 0;
        fadeEnabled = true;
        intro = false;

        fadeImage.color = Color.clear;
        fadeImage.gameObject.SetActive(true);
    }

	// Darle un estado inicial a los botones on/off.
	void InitializeValues()
	{
		// Falls back to the singleton when this runs before Start has cached it.
		if (!gameManager)
		{
			gameManager = GameManager.Instance;
		}

		if (!soundToggle)
		{
			Debug.Log("No hay sound toggle");
		}

		if (!musicToggle)
		{
			Debug.Log("No hay music toggle");
		}

		if (!leftHandedToggle)
		{
			Debug.Log("No hay left handed toggle");
		}

		// Each toggle shows on only when its stored setting equals 1.
		soundToggle.SetState(gameManager.sound == 1);
		musicToggle.SetState(gameManager.music == 1);
		leftHandedToggle.SetState(gameManager.leftHanded == 1);
	}

    // Iniciar juego nuevo.
	public void NewGame()
	{
        // The new game starts only after fadeDuration, so the screen has faded to black first.
        SetFade();
        Invoke("InvokeNewGame", fadeDuration);
	}

    // Iniciar juego nuevo.
    void InvokeNewGame()
    {
        // Mantener ciertos objetos entre escenas.
        // Se destruyen más adelante.
        for (int i = 0; i < dontDestroyObjects.Length; i++)
        {
            DontDestroyOnLoad(dontDestroyObjects[i]);
        }

        Destroy(tomObject);

        // Cargar la escena del juego con los parámetros indicados.
        SceneManager.LoadScene("Loading");

        Debug.Log("MenuUI: starting new game");
    }

    // Cambio a la pantalla de ajustes.
    public void SetOptions()
	{
		state = MenuUI.MenuState.SETTINGS;

        // Coming from the main menu, the option items start at zero scale and Update grows them.
        // Coming from credits, the panel appears at full size with no animation.
        if (!creditsObject.activeSelf)
        {
            options = true;
            needMenu = true;
            for (int i = 0; i < optionsTrans.Length; i++)
            {
                optionsTrans[i].localScale = Vector3.zero;
            }
        }
        else
        {
            optionsObject.SetActive(true);
            optionsObject.transform.localScale = Vector3.one;
        }

		// The menu clip is swapped in only if another clip is loaded, so music that is already
		// playing does not restart.
		if (musicSource.clip != musicClips[0])
		{
			musicSource.clip = musicClips[0];
			musicSource.Play();
		}

		// Mutes tomSource while away from the default menu. _SetDefault restores it from the sound
		// setting.
		tomSource.volume = 0;

		defaultObject.SetActive(false);
		optionsObject.SetActive(true);
		creditsObject.SetActive(false);
		isCredits = false;
		resetObject.SetActive(false);
		shopObject.SetActive(false);
		leaderboardObject.SetActive(false);

		Debug.Log("MenuUI: switching to options menu");
	}

    // Ir directamente a la tienda.
    public void DirectlyShop()
    {
        // Uses the same grow animation as SetOptions. directlyShop makes BackShop return to the
        // default menu instead of to options.
        state = MenuUI.MenuState.SHOP;

        options = true;
        needMenu = true;
        directlyShop = true;
        for (int i = 0; i < optionsTrans.Length; i++)
        {
            optionsTrans[i].localScale = Vector3.zero;
        }

        if (musicSource.clip != musicClips[0])
        {
            musicSource.clip = musicClips[0];
            musicSource.Play();
        }

        tomSource.volume = 0;

        defaultObject.SetActive(false);
        optionsObject.SetActive(false);
        creditsObject.SetActive(false);
        resetObject.SetActive(false);
        shopObject.SetActive(true);
        leaderboardObject.SetActive(false);

        Debug.Log("MenuUI: switching to options menu");
    }

    // Activar o desactivar el panel de Reset.
    public void SetReset(bool state)
	{
		// While this panel is visible, SetDefault and Escape have no effect.
		resetObject.SetActive(state);
		if (state)
		{
			Debug.Log("MenuUI: opened reset menu");
		}
		else
		{
			Debug.Log("MenuUI: closed reset menu");
		}
	}

    // Ejecutar el reset de la información del jugador.
	public void ResetStats()
	{
		// The panel is closed after the reset, which lets SetDefault work again.
		gameManager.ResetProgress();
		resetObject.SetActive(false);
		Debug.Log("MenuUI: success when reseting stats");
	}

    // Activar o desactivar los créditos.
    public void SetCredits(bool state)
	{
		// Only opening changes state. On closing, state keeps its previous value while the options
		// panel returns.
		if (state)
		{
			this.state = MenuUI.MenuState.CREDITS;
		}

		creditsObject.SetActive(state);
		optionsObject.SetActive(!state);
		leaderboardObject.SetActive(false);
		isCredits = state;

		// The music always restarts, with clip 1 for credits or clip 0 for options.
		musicSource.Stop();
		musicSource.clip = musicClips[state ? 1 : 0];
		musicSource.Play();

		if (state)
		{
			Debug.Log("MenuUI: switching to credits");
		}
		else
		{
			Debug.Log("MenuUI: switching back to options");
		}
	}

    // Cambiar al panel de la tienda.
	public void SetShop(bool credits)
	{
		// The shop always plays clip 2. Where it returns to is decided later in BackShop from
		// isCredits and directlyShop.
		state = MenuUI.MenuState.SHOP;
		shopObject.SetActive(true);
		creditsObject.SetActive(false);
		optionsObject.SetActive(false);
		leaderboardObject.SetActive(false);

		musicSource.Stop();
		musicSource.clip = musicClips[2];
		musicSource.Play();

		Debug.Log("MenuUI: switching to shop");
	}

    // Volver de la tienda a los créditos o los ajustes.
	public void BackShop()
	{
        // A shop opened from the default menu goes back there. Otherwise the credits or the
        // options panel returns, each with its matching clip.
        if (directlyShop)
        {
            directlyShop = false;
            SetDefault();
        }
        else
        {
            state = isCredits ? MenuUI.MenuState.CREDITS : MenuUI.MenuState.SHOP;
            shopObject.SetActive(false);
            musicSource.Stop();
            if (isCredits)
            {
                creditsObject.SetActive(true);
                musicSource.clip = musicClips[1];
            }
            else
            {
                optionsObject.SetActive(true);
                resetObject.SetActive(false);
                musicSource.clip = musicClips[0];
            }
            musicSource.Play();

            ProjectManager.DebugMessage(isCredits ? "MenuUI: switching back to credits" : "MenuUI: switching back to options");
        }
		
	}

    // Ir al menú principal.
	public void SetDefault()
	{
		// Ignored while the reset panel is open. The panels stay visible while the reverse
		// animation plays, and hiding them is deferred to _SetDefault after menuDuration.
		if (!resetObject.activeSelf)
		{
            options = false;
            needMenu = true;

			defaultObject.SetActive(true);
            if (musicSource.clip != musicClips[0])
            {
                musicSource.clip = musicClips[0];
                musicSource.Play();
            }

			state = MenuUI.MenuState.DEFAULT;
			isCredits = false;

            Invoke("_SetDefault", menuDuration);

			ProjectManager.DebugMessage("MenuUI: switching back to default menu");
		}
	}

	/// <summary>
	/// Runs menuDuration after SetDefault. It sets the tomSource volume straight from the stored
	/// sound value, so 1 gives full volume and 0 mutes it.
	/// </summary>
	void _SetDefault()
    {
        optionsObject.SetActive(false);
        creditsObject.SetActive(false);
        shopObject.SetActive(false);
        leaderboardObject.SetActive(false);

        tomSource.volume = gameManager.sound;        
    }

    // Ir al menú de la historia.
    public void SetStory()
    {
        // The scene change waits fadeDuration so the fade to black completes first.
        SetFade();
        Invoke("InvokeSetStory", fadeDuration);
    }

    void InvokeSetStory()
    {
        SceneManager.LoadScene("Story");
        ProjectManager.DebugMessage("MenuUI: switching to story menu");
    }

    // Conectar con Facebook.
    public void SetFacebook()
    {
        // FacebookResponse receives the login result.
        fbManager.FacebookReadConnect(FacebookResponse);
        ProjectManager.DebugMessage("MenuUI: connecting to Facebook");
    }

    // Ir al menú del ranking.
	public void SetLeaderboard()
	{
		state = MenuUI.MenuState.SETTINGS;
		leaderboardObject.SetActive(true);
		defaultObject.SetActive(false);
		optionsObject.SetActive(false);
		resetObject.SetActive(false);
		creditsObject.SetActive(false);
		shopObject.SetActive(false);

		if (musicSource.clip != musicClips[0])
		{
			musicSource.clip = musicClips[0];
			musicSource.Play();
		}
	}

    // Intercambiar de idioma.
    public void SwitchLanguage()
    {
        gameManager.SwitchLanguage();
        if (gameManager.spanish == 1)
        {
            languageText.text = "ESPAÑOL";
        }
        else
        {
            languageText.text = "ENGLISH";
        }
		// The label shows the new language at once, but the popup asks for a restart before the
		// change takes effect.
		gameManager.ShowPopUp("Options", "Please, restart the app to apply language changes.");
    }

    // Intentar comprar el producto No Ads.
    public void BuyNoAds()
    {
        ProjectManager.DebugMessage("MenuUI: attempting to buy no ads from options");
        iosManager.BillingBuyProduct(ProjectManager.noAds_Name);
    }

    // Ir al Hall of Fame de Game Center.
    public void HallOfFame()
    {
        ProjectManager.DebugMessage("MenuUI: attempting to open Hall of Fame");
        iosManager.CenterShowAllLeaderboards();
    }

	void FacebookResponse(IResult result)
	{
		// Checks Error, then Cancelled, then a non-empty raw result. Only a logged-in success
		// requests the user name, and every path ends by hiding the prompt and restoring the
		// buttons.
		ProjectManager.DebugMessage("MenuUI: external callback works fine");

		if (!string.IsNullOrEmpty(result.Error))
		{
			ProjectManager.DebugMessage("MenuUI: Error Response:\n" + result.Error);
		}
		else if (result.Cancelled)
		{
			ProjectManager.DebugMessage("MenuUI: Cancelled Response:\n" + result.RawResult);
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			if (FB.IsLoggedIn)
			{
				AccessToken token = AccessToken.CurrentAccessToken;

				ProjectManager.DebugMessage("MenuUI: facebook user ID is: " + token.UserId);

				foreach (string perm in token.Permissions) {
					ProjectManager.DebugMessage("MenuUI: facebook permission granted: " + perm);
				}

				ProjectManager.DebugMessage("MenuUI: Success Response");

                // UserCallback receives the result of this name request.
                FB.API("me?fields=name", HttpMethod.GET, UserCallback);
			}
			else
			{
				ProjectManager.DebugMessage("MenuUI: no errors but still not logged in");
			}
		}

        FacebookConnectCompleted();
	}

    void UserCallback(IResult result)
    {
        ProjectManager.DebugMessage("MenuUI: entered in user callback");
        // Here only a null Error counts as success, whereas FacebookResponse also treats an empty
        // string as no error.
        if (result.Error != null)
        {
            ProjectManager.DebugMessage("MenuUI: error response - " + result.Error);
        }
        else
        {
            IDictionary<string, object> profile = result.ResultDictionary;

            // Stores the profile name, marks Facebook as linked so FacebookConnect no longer
            // prompts, grants fbConnectAmount coins and saves.
            gameManager.playerName = profile["name"].ToString();

            ProjectManager.DebugMessage("MenuUI: player name updated to " + gameManager.playerName);
            playerNameText.text = gameManager.playerName;

            gameManager.loggedFacebook = 1;
            gameManager.totalCoins += ProjectManager.fbConnectAmount;

            gameManager.SaveData();
        }
    }
}
