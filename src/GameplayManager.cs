/*
 * Runs one play session as a state machine over GameplayStates, driving the player, camera,
 * interface, music and ads from each state change. Start reads saved settings from the GameManager
 * singleton, mutes sources, picks a hint message and uses Invoke to schedule EnableCameraMovement
 * and then SetGame. Update fades the menu backdrop, animates the scale of whichever Transform
 * menuTrans points at, and handles Escape differently per state. Death calls go through
 * SetGameOver, which banks coins and scores once; GoGameOver then switches to LOSE a second later.
 * Each scene load happens in an Invoke* method that first unsubscribes the rewarded-video handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ChartboostSDK;

public class GameplayManager : MonoBehaviour
{
    /// <summary>
    /// Update acts only on PAUSE, GAME and LOSE; TUTORIAL and WIN frames fall to the default branch
    /// and do nothing there.
    /// </summary>
    public enum GameplayStates
    {
        TUTORIAL,
        GAME,
        PAUSE,
        WIN,
        LOSE
    }

    [Header("Settings")]
    public float tutorialDelay;

    [Header("References")]
    public GameplayStates state;

    public PlayerMovement player;
    public CameraMovement mainCamera;
    public InterfaceManager interfaceManager;
    public GameObject topCollider;

    public AudioSource tomSource;
    public AudioSource musicSource;
    public AudioClip[] musicClips;

    [Header("Sounds")]
    public AudioClip planetSound;
    public AudioClip otherSound;
    public AudioSource deathSound;

    [Header("Secret")]
    public Transform secretPivotHolder;
    public Transform secretPivotPlayer;
    public GameObject startCheckpoint;
    public GameObject worldCanvas;

    [Header("Motion")]
    public AnimationCurve menuCurveX;
    public AnimationCurve menuCurveY;
    public float menuDuration;

    public Transform pauseTrans;
    public Transform loseTrans;

    public Image menuBackgroundImage;
    /// <summary>
    /// PAUSE and LOSE fade the backdrop up to this alpha. GAME fades it back to zero at one full
    /// alpha unit per menuDuration.
    /// </summary>
    public float menuBackgroundAlpha;

    [Header("Others")]
    public GameObject fuckingCollider;
    public GameObject startingCanvas;
    public Text playerNameText;
    public GameObject deadStarMessage;
    public GameObject deadBlueMessage;
    public GameObject deadRocksMessage;
    public GameObject deadAliensMessage;
    public GameObject collectCoinsMessage;
    public float cameraSpeed;

    [Header("Win")]
    public AudioSource winSource;
    public float winPrewarm;
    public GameObject[] disableObjects;

    GameManager gameManager;
    iOSManager iosManager;
    FbManager fbManager;
    /// <summary>
    /// Counts seconds only while in GAME, so pause, tutorial and loss time are left out of
    /// TimeCounter.
    /// </summary>
    float timeCounter;
    /// <summary>
    /// Coins gathered this run. AddCoins only adds while in GAME, and the total is added to
    /// gameManager.totalCoins on loss or win.
    /// </summary>
    int currentCoins;
    int currentLevel;

    /// <summary>
    /// The menu whose scale Update animates: pauseTrans for pausing and resuming, loseTrans once
    /// GoGameOver runs.
    /// </summary>
    Transform menuTrans;
    /// <summary>
    /// Seconds into the current menu animation; needMenu stays true until it reaches menuDuration.
    /// </summary>
    float menuCounter;
    bool needMenu;

    /// <summary>
    /// Latches the first SetGameOver, so scores and counters are banked once per scene load.
    /// </summary>
    bool isDead;

    LevelManager levelManager;

    /// <summary>
    /// Set when a rewarded video is requested or completes. It blocks a second request, and while
    /// it is true LOSE disables the watch button every frame.
    /// </summary>
    bool displayedAd = false; 

    /// <summary>
    /// Changed only by CountCoin and the CurrentLevelCoins property, separately from currentCoins.
    /// </summary>
    int currentLevelCoins = 0;

    // Use this for initialization
    void Start()
    {
        gameManager = GameManager.Instance;
        iosManager = iOSManager.Instance;
        fbManager = FbManager.Instance;

        levelManager = GetComponent<LevelManager>();

        Application.targetFrameRate = 60;

        Time.timeScale = 1f;

        timeCounter = 0f;
        currentCoins = 0;
        currentLevel = 1;

        menuTrans = pauseTrans;

        // Settings are stored as ints, and zero means muted; the player's own AudioSources follow
        // the sound setting.
        tomSource.mute = gameManager.sound == 0;

        AudioSource[] sources = player.GetComponents<AudioSource>();
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i].mute = gameManager.sound == 0;
        }

        musicSource.mute = gameManager.music == 0;
        deathSound.mute = gameManager.sound == 0;

        // Each Invoke* scene-loading method removes this handler before loading, so the instance
        // that is about to be destroyed does not stay subscribed to the event.
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.cacheRewardedVideo(CBLocation.Default);

        // Returning players skip the tutorial panel and the camera gets its speed at once; because
        // maxLevel is non-zero here, tutorialDelay becomes 2.5.
        if (gameManager.AlreadyPlayed && gameManager.maxLevel != 0)
        {
            interfaceManager.tutorialObject.SetActive(false);
            mainCamera.SetSpeed(cameraSpeed);
            tutorialDelay = gameManager.maxLevel == 0 ? 3f : 2.5f;

            ProjectManager.DebugMessage("GameplayManager: it is not the first time");
        }

        if (gameManager.secretLevel == 1)
        {
            startCheckpoint.SetActive(false);
            worldCanvas.transform.FindChild("StartingCanvas").gameObject.SetActive(false);
        }

        if (gameManager.maxLevel == 11 && gameManager.secretLevel == 0)
        {
            startingCanvas.SetActive(false);
        }

        // SetGame runs after EnableCameraMovement, so the camera is already scrolling when GAME
        // state begins.
        Invoke("SetGame", tutorialDelay + (tutorialDelay / 2));
        Invoke("EnableCameraMovement", tutorialDelay / 2);

        // After five or more counted losses the counter resets and one level-specific message is
        // shown; otherwise the coin message is shown outside the secret level.
        if (gameManager.losesStarWars >= 5)
        {
            gameManager.losesStarWars = 0;

            if (gameManager.maxLevel == 7)
            {
                deadStarMessage.SetActive(true);
            }
            else if (gameManager.maxLevel == 3)
            {
                deadBlueMessage.SetActive(true);
            }
            else if (gameManager.maxLevel == 2)
            {
                deadAliensMessage.SetActive(true);
            }
            else if (gameManager.maxLevel == 6)
            {
                deadRocksMessage.SetActive(true);
            }
        }
        else
        {
            if (gameManager.secretLevel == 0)
                collectCoinsMessage.SetActive(true);
        }

        // PowerUps start reseteada
        if (gameManager.maxLevel == 0)
        {
            gameManager.totalSunrise = 0;
            gameManager.totalFreeze = 0;
            gameManager.totalLittle = 0;
            gameManager.totalBullets = 0;
        }

        AndroidManager.Instance.AndroidLoadIntersticial();
    }

    void EnableCameraMovement()
    {
        mainCamera.SetSpeed(cameraSpeed);
        mainCamera.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Opening animations (PAUSE, LOSE) sample the curves at counter/duration, running from 0
        // to 1. Closing (GAME) samples them at (duration-counter)/duration, running from 1 to 0.
        // With menuDuration 0.5, after 0.2 s opening samples 0.4 and closing samples 0.6.
        switch (state)
        {
            case GameplayStates.PAUSE:
                if (menuBackgroundImage.color.a < menuBackgroundAlpha)
                {
                    Color temp = menuBackgroundImage.color;
                    // Adding deltaTime/menuDuration each frame makes a full 0-to-1 fade take
                    // menuDuration seconds. The step stops once alpha reaches menuBackgroundAlpha
                    // and may pass it by one frame's amount.
                    temp.a += Time.deltaTime * 1f / menuDuration;
                    temp.a = Mathf.Clamp(temp.a, 0f, 1f);
                    menuBackgroundImage.color = temp;
                }

                if (needMenu)
                {
                    Vector3 temp = menuTrans.localScale;
                    temp.x = menuCurveX.Evaluate(menuCounter / menuDuration);
                    temp.y = menuCurveY.Evaluate(menuCounter / menuDuration);
                    temp.z = 1f;
                    menuTrans.localScale = temp;
                    menuCounter += Time.deltaTime;

                    // Snaps to unit scale, so the menu ends at rest size whatever the curve's last
                    // sample was.
                    if (menuCounter >= menuDuration)
                    {
                        menuCounter = 0f;
                        needMenu = false;
                        menuTrans.localScale = Vector3.one;
                    }
                }

                // Escape resumes the game when the pause panel is open; otherwise it only reopens
                // the panel through the interface, and state stays PAUSE.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (interfaceManager.pauseObject.activeSelf)
                    {
                        ResumeGame();
                    }
                    else
                    {
                        interfaceManager.SetPause();
                    }
                }
                break;

            case GameplayStates.GAME:
                timeCounter += Time.deltaTime;

                if (menuBackgroundImage.color.a > 0f)
                {
                    Color temp = menuBackgroundImage.color;
                    temp.a -= Time.deltaTime * 1f / menuDuration;
                    temp.a = Mathf.Clamp(temp.a, 0f, 1f);
                    menuBackgroundImage.color = temp;
                }

                if (needMenu)
                {
                    Vector3 temp = menuTrans.localScale;
                    temp.x = menuCurveX.Evaluate((menuDuration - menuCounter) / menuDuration);
                    temp.y = menuCurveY.Evaluate((menuDuration - menuCounter) / menuDuration);
                    temp.z = 1f;
                    menuTrans.localScale = temp;
                    menuCounter += Time.deltaTime;

                    // After closing, the scale is also reset to one.
                    if (menuCounter >= menuDuration)
                    {
                        menuCounter = 0f;
                        needMenu = false;
                        menuTrans.localScale = Vector3.one;
                    }
                }

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    SetPause();
                }
                break;

            case GameplayStates.LOSE:
                if (menuBackgroundImage.color.a < menuBackgroundAlpha)
                {
                    Color temp = menuBackgroundImage.color;
                    temp.a += Time.deltaTime * 1f / menuDuration;
                    temp.a = Mathf.Clamp(temp.a, 0f, 1f);
                    menuBackgroundImage.color = temp;
                }

                if (needMenu)
                {
                    Vector3 temp = menuTrans.localScale;
                    temp.x = menuCurveX.Evaluate(menuCounter / menuDuration);
                    temp.y = menuCurveY.Evaluate(menuCounter / menuDuration);
                    menuTrans.localScale = temp;
                    menuCounter += Time.deltaTime;

                    if (menuCounter >= menuDuration)
                    {
                        menuCounter = 0f;
                        needMenu = false;
                        menuTrans.localScale = Vector3.one;
                    }
                }

                // Keeps the watch-and-win button off once an ad has been requested or rewarded.
                if (displayedAd)
                {
                    interfaceManager.DisableWatchAndWin();
                }

                // Escape on the loss screen fades out and loads Menu.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    QuitGame();
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Leaves the secret level with maxLevel set to 10, saves, then reloads the scene after the
    /// fade.
    /// </summary>
    public void ReturnSecret()
    {
        gameManager.secretLevel = 0;
        gameManager.maxLevel = 10;
        gameManager.SaveData();
        RestartGame();
    }

    /// <summary>
    /// RestartGame only schedules the reload after the fade, so the lines after it freeze the
    /// player and camera for the length of that fade.
    /// </summary>
    public void SetSecret()
    {
        gameManager.secretLevel = 1;
        gameManager.maxLevel = 11;
        gameManager.SaveData();
        RestartGame();

        player.enabled = false;
        player.rb.isKinematic = true;
        mainCamera.enabled = false;
    }

    public void DisableSecret()
    {
        gameManager.secretLevel = 0;
        gameManager.SaveData();
    }

    /// <summary>
    /// Moves the camera and player to the secret pivots in TUTORIAL state, so AddCoins ignores
    /// pickups. After fadeDuration, InvokeResetFade restores physics and switches to GAME.
    /// </summary>
    void InvokeSetSecret()
    {
        if (levelManager)
        {
            levelManager.SetSecret();
        }
        mainCamera.transform.position = secretPivotHolder.position;
        player.transform.position = secretPivotPlayer.position;
        state = GameplayStates.TUTORIAL;

        interfaceManager.ResetFade();
        Invoke("InvokeResetFade", interfaceManager.fadeDuration);

    }

    void InvokeResetFade()
    {
        player.enabled = true;
        player.rb.isKinematic = false;
        mainCamera.enabled = true;
        interfaceManager.fadeImage.gameObject.SetActive(false);
        state = GameplayStates.GAME;
    }

    public void CountCoin()
    {
        currentLevelCoins++;
    }

    /// <summary>
    /// Coins reported outside GAME are dropped.
    /// </summary>
    public void AddCoins(int amount)
    {
        if (state == GameplayStates.GAME)
        {
            currentCoins += amount;
            interfaceManager.UpdateCoinsUI();
        }
    }

    void SetTutorial()
    {
        state = GameplayStates.TUTORIAL;
        mainCamera.SetSpeed(0f);
        interfaceManager.SetTutorial();
    }

    /// <summary>
    /// Restarts the music only if musicClips[0] isn't already loaded, so an already-playing clip
    /// doesn't restart. Banners are created in every scene except "Tutorial".
    /// </summary>
    void SetGame()
    {
        if (musicSource.clip != musicClips[0])
        {
            musicSource.clip = musicClips[0];
            musicSource.Play();
        }

        if (SceneManager.GetActiveScene().name != "Tutorial")
        {
            AndroidManager.Instance.AndroidCreateBanner();
        }

        state = GameplayStates.GAME;
        needMenu = true;
        menuTrans = pauseTrans;
        menuCounter = 0f;

        topCollider.SetActive(true);

        // worldPositionStays is true, so the player keeps its place on screen and then travels
        // with the scrolling camera.
        player.transform.SetParent(mainCamera.transform, true);
        player.PlayCheckpoint();
        player.UpdateDefaultScale();
        interfaceManager.SetGame();
    }

    /// <summary>
    /// Cancelling _ResumeGame stops a resume that is still mid-animation from re-enabling the
    /// player after this pause.
    /// </summary>
    public void SetPause()
    {
        musicSource.clip = musicClips[1];
        musicSource.Play();

        if (SceneManager.GetActiveScene().name != "Tutorial")
        {
            AndroidManager.Instance.AndroidDestroyBanner();
        }

        state = GameplayStates.PAUSE;
        CancelInvoke("_ResumeGame");
        needMenu = true;
        menuTrans = pauseTrans;
        menuCounter = 0f;

        player.enabled = false;
        player.FreezePlayer();
        mainCamera.enabled = false;
        menuTrans = pauseTrans;
        // Animator speed 0 freezes the player's animation until _ResumeGame sets it back to 1.
        player.anim.speed = 0f;

        if (levelManager)
        {
            levelManager.PauseAnimations();
        }

        interfaceManager.SetPause();
    }

    /// <summary>
    /// State returns to GAME at once, so Update plays the closing animation and timeCounter runs.
    /// The player, camera and banner return only after menuDuration, in _ResumeGame.
    /// </summary>
    public void ResumeGame()
    {
        if (musicSource.clip != musicClips[0])
        {
            musicSource.clip = musicClips[0];
            musicSource.Play();
        }

        state = GameplayStates.GAME;
        menuTrans = pauseTrans;
        needMenu = true;
        menuCounter = 0f;

        if (levelManager)
        {
            levelManager.ContinueAnimations();
        }

        Invoke("_ResumeGame", menuDuration);
    }

    void _ResumeGame()
    {
        if (SceneManager.GetActiveScene().name != "Tutorial")
        {
            AndroidManager.Instance.AndroidCreateBanner();
        }

        player.enabled = true;
        player.RestorePlayer();
        mainCamera.enabled = true;
        player.anim.speed = 1f;
        interfaceManager.ResumeGame();
    }

    /// <summary>
    /// The body runs only while the player's rigidbody is non-kinematic and then makes it
    /// kinematic. A frozen player, such as one frozen by SetSecret, only sets the latch.
    /// </summary>
    public void SetGameOver()
    {
        if (isDead == false)
        {
            isDead = true;

            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                AndroidManager.Instance.AndroidDestroyBanner();
            }

            Handheld.Vibrate();

            if (gameManager.maxLevel == 7 || gameManager.maxLevel == 3 || gameManager.maxLevel == 2 || gameManager.maxLevel == 6)
            {
                gameManager.losesStarWars++;
            }

            if (player.rb.isKinematic == false)
            {
                if (deathSound.isPlaying == false)
                {
                    deathSound.clip = planetSound;
                    deathSound.Play();
                }

                musicSource.Stop();
                player.DisableGod();
                player.weapon.gameObject.SetActive(false);
                player.DisableFreeze();
                mainCamera.SetLose();

                // maxLevel is raised to currentLevel only if lower, and bestLevel then follows
                // maxLevel. For example, maxLevel 2 with currentLevel 1 stays 2.
                if (gameManager.maxLevel < currentLevel)
                {
                    gameManager.maxLevel = currentLevel;
                }

                gameManager.totalCoins += currentCoins;

                if (gameManager.bestLevel < gameManager.maxLevel)
                {
                    gameManager.bestLevel = gameManager.maxLevel;
                }

                int bestScore = gameManager.bestCoins;

                // Only a strictly higher coin count replaces bestCoins. The upload coroutine runs
                // on this MonoBehaviour, so Unity stops it when this object is destroyed.
                if (currentCoins > bestScore)
                {
                    ProjectManager.DebugMessage("GameplayManager: new best score, uploading to hall of fame");
                    gameManager.bestCoins = currentCoins;
                    gameManager.SaveData();

                    StartCoroutine(gameManager.HallSetScore(gameManager.playerName, currentCoins, gameManager.bestLevel));
                }

                // Every run's coins go to the iOS leaderboard call, whether or not they beat the
                // best.
                gameManager.HallSetScoreiOS(currentCoins);

                gameManager.SaveData();

                player.rb.isKinematic = true;
                player.SetLose();

                Invoke("GoGameOver", 1f);
            }
        }
        // Runs on every call, including repeated ones after the latch is set.
        fuckingCollider.SetActive(false);
    }

    /// <summary>
    /// The rating popup opens only when popUpShowed equals appRate_Freq exactly and the player has
    /// played before. The counter rises either way, so with a frequency of 3 it shows at 3 and not
    /// again.
    /// </summary>
    void GoGameOver()
    {
        state = GameplayStates.LOSE;

        // Rating
        if (gameManager.AlreadyPlayed && gameManager.popUpShowed == ProjectManager.appRate_Freq)
        {
            gameManager.popUpShowed++;
            gameManager.SaveData();
            Invoke("OpenRatePopUp", 1.5f);
        }
        else
        {
            gameManager.popUpShowed++;

            if (gameManager.AlreadyPlayed == false)
            {
                gameManager.AlreadyPlayed = true;
            }

            gameManager.SaveData();
        }

        menuTrans = loseTrans;
        needMenu = true;
        menuCounter = 0f;

        gameManager.losesCount++;

        // An interstitial appears every losesAdRate losses unless noAds is non-zero; the counter
        // resets only when one is shown.
        if (gameManager.losesCount >= ProjectManager.losesAdRate && gameManager.noAds == 0)
        {
            gameManager.losesCount = 0;

            AndroidManager.Instance.AndroidShowIntersticial();
            ProjectManager.DebugMessage("GameplayManager: showing loses intersitial ad");
        }

        interfaceManager.SetLose();
    }

    void OpenRatePopUp()
    {
        iosManager.EventRatePopUp(ProjectManager.appRate_Title, ProjectManager.appRate_Message);
    }

    public void DeathPlanet()
    {
        // Guarding on LOSE and WIN stops hits after the loss or win menu is up from restarting the
        // death sound or banking the run's coins again.
        if (state != GameplayStates.LOSE && state != GameplayStates.WIN)
        {
            deathSound.clip = planetSound;
            deathSound.Play();
            // Destroys the AudioSource component itself once the clip has had time to finish.
            Invoke("DestroyDeathSound", deathSound.clip.length);
            SetGameOver();
        }
    }

    void DestroyDeathSound()
    {
        Destroy(deathSound);
    }

    /// <summary>
    /// Same guard as DeathPlanet, but uses otherSound and leaves the source in place.
    /// </summary>
    public void DeathSatellite()
    {
        if (state != GameplayStates.LOSE && state != GameplayStates.WIN)
        {
            deathSound.clip = otherSound;
            deathSound.Play();
            SetGameOver();
        }
    }

    public void ShareWinScreenshot()
    {
        ProjectManager.DebugMessage("GameplayManager: trying to share a screenshot of win menu");

        AndroidManager.Instance.SocialNativeScreenshot("I have played Space Explorer with Sam Fennel", disableObjects, null);
    }

    /// <summary>
    /// Sets totalSunrise to 1 unless it holds the value 9999999, which is left unchanged.
    /// </summary>
    public void AddShield()
    {
        if (gameManager.totalSunrise != 9999999)
        {
            gameManager.totalSunrise = 1;
        }
    }

    /// <summary>
    /// Banks the run's coins, resets maxLevel to 1 and saves. The rating popup and best-score
    /// upload follow the same rules as GoGameOver.
    /// </summary>
    public void SetWin()
    {
        state = GameplayStates.WIN;
        gameManager.totalCoins += currentCoins;
        gameManager.maxLevel = 1;
        playerNameText.text = gameManager.playerName;

        interfaceManager.SetWin();
        interfaceManager.OpenWinMenu();
        player.SetWin();
        mainCamera.SetWin();
        interfaceManager.SetFlash();

        gameManager.SaveData();

        musicSource.Stop();

        // Rating
        if (gameManager.AlreadyPlayed && gameManager.popUpShowed == ProjectManager.appRate_Freq)
        {
            gameManager.popUpShowed++;
            gameManager.SaveData();
            Invoke("OpenRatePopUp", 1.5f);
        }
        else
        {
            gameManager.popUpShowed++;

            if (gameManager.AlreadyPlayed == false)
            {
                gameManager.AlreadyPlayed = true;
            }

            gameManager.SaveData();
        }

        int bestScore = gameManager.bestCoins;

        if (currentCoins > bestScore)
        {
            ProjectManager.DebugMessage("GameplayManager: new best score, uploading to hall of fame");
            gameManager.bestCoins = currentCoins;
            gameManager.SaveData();

            StartCoroutine(gameManager.HallSetScore(gameManager.playerName, gameManager.bestCoins, gameManager.bestLevel));
        }

        gameManager.HallSetScoreiOS(currentCoins);
    }

    /// <summary>
    /// The new progress is saved either way; the scene reloads only if the game is paused.
    /// </summary>
    public void ResetStats()
    {
        gameManager.maxLevel = 1;
        gameManager.secretLevel = 0;
        gameManager.SaveData();

        if (state == GameplayStates.PAUSE)
        {
            RestartGame();
        }
    }

    /// <summary>
    /// Removes the banner only while noAds is still 0 at the time of the call.
    /// </summary>
    public void DisableAds()
    {
        if (gameManager.noAds == 0)
        {
            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                AndroidManager.Instance.AndroidDestroyBanner();
            }
        }
    }

    /// <summary>
    /// Fades out, then loads Menu through InvokeQuitGame.
    /// </summary>
    public void GoFade()
    {
        interfaceManager.SetFade();
        Invoke("InvokeQuitGame", interfaceManager.fadeDuration);
    }

    public void RestartGame()
    {
        // Because of the IsInvoking check, repeated calls during the fade schedule one reload.
        if (IsInvoking("InvokeRestartGame") == false)
        {
            interfaceManager.SetFade();
            Invoke("InvokeRestartGame", interfaceManager.fadeDuration);
        }
    }

    public void GoGame()
    {
        if (IsInvoking("InvokeGoGame") == false)
        {
            interfaceManager.SetFade();

            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                AndroidManager.Instance.AndroidDestroyBanner();
            }

            Invoke("InvokeGoGame", interfaceManager.fadeDuration);
        }
    }

    public void QuitGame()
    {
        if (IsInvoking("InvokeQuitGame") == false)
        {
            interfaceManager.SetFade();
            Invoke("InvokeQuitGame", interfaceManager.fadeDuration);
        }
    }

    void InvokeRestartGame()
    {

        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;

        // Reloading by build index restarts this scene, so Start runs again with fresh per-run
        // fields.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void InvokeGoGame()
    {
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;

        SceneManager.LoadScene("game");
    }

    void InvokeQuitGame()
    {
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;

        SceneManager.LoadScene("Menu");
    }

    public void ShareAndWin()
    {
        ProjectManager.DebugMessage("GameplayManager: attempting to share a post");

        ProjectManager.DebugMessage("GameplayManager: attempting to share a post using Facebook feed");

        fbManager.FacebookImageFeed();
    }

    /// <summary>
    /// Only one video request is allowed per scene load; displayedAd is set even before the video
    /// completes.
    /// </summary>
    public void WatchAndWin()
    {
        ProjectManager.DebugMessage("GameplayManager: attempting to show a video for reward");

        if (!displayedAd)
        {
            Chartboost.showRewardedVideo(CBLocation.Default);
            displayedAd = true;
        }
    }

    /// <summary>
    /// Adds the reward amount straight to totalCoins and saves, then hides the watch button.
    /// </summary>
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        ProjectManager.DebugMessage(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
        displayedAd = true;
        interfaceManager.DisableWatchAndWin();
        gameManager.totalCoins += reward;
        gameManager.SaveData();
    }

    public void HallOfFame()
    {
        ProjectManager.DebugMessage("GameplayManager: attempting to open Hall of Fame");

        iosManager.CenterShowAllLeaderboards();
    }

    public GameplayStates GameplayState{ get { return state; } }

    public int CurrentCoins{ get { return currentCoins; } }

    public int CurrentLevelCoins
    {
        get
        {
            return currentLevelCoins;
        }

        set
        {
            currentLevelCoins = value;
        }
    }

    public float TimeCounter{ get { return timeCounter; } }

    /// <summary>
    /// True during GAME and TUTORIAL, the two states that are neither paused nor finished.
    /// </summary>
    public bool CanUpdate{ get { return state == GameplayStates.GAME || state == GameplayStates.TUTORIAL; } }
}
