/*
 * Switches the tutorial, HUD, pause, lose and win objects on and off, and copies counts into
 * labels: coins from the gameplay, shields and freezes from GameManager.Instance. Update runs two
 * timed effects. One is the fade of fadeImage over fadeDuration, started by SetFade or ResetFade.
 * The other is a white flash that fades out over flashDuration and then hides its image. Each
 * start method resets its counter, so calling it mid-effect restarts the effect from the
 * beginning.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game interface: tutorial, HUD, pause, lose and win panels, plus the screen fade and flash.
/// </summary>
public class InterfaceManager : MonoBehaviour
{
    [Header("References")]
    public GameplayManager gameplay;
    public GameObject tutorialObject;
    public GameObject pauseObject;

    [Header("HUD")]
    public GameObject hudObject;
    public Text coinsText;
    public Text shieldsText;
    public Text freezesText;

    [Header("Lose")]
    public GameObject loseObject;
    public Text loseCoinsText;
    public GameObject watchAndWinButton;

    [Header("Win")]
    public GameObject winObject;

    [Header("Fade")]
    public Image fadeImage;
    public float fadeDuration;

    [Header("Flash")]
    public Image flashImage;
    public float flashDuration;

    /// <summary>
    /// Counters are seconds since the effect started, and the flags tell Update which effects are
    /// running.
    /// </summary>
    float fadeCounter;
    bool fadeEnabled;
    bool resetFade;
    float flashCounter;
    bool flashEnabled;

    void Update()
    {
        if (fadeEnabled)
        {
            fadeCounter += Time.deltaTime;
            Color temp = fadeImage.color;
            // SetFade goes from clear to black and stays black; ResetFade goes back to clear.
            temp.a = resetFade ? Mathf.Lerp(1f, 0f, fadeCounter / fadeDuration) : Mathf.Lerp(0f, 1f, fadeCounter / fadeDuration);
            fadeImage.color = temp;

            // Lerp clamps its fraction at 1, so the last frame lands exactly on the end alpha. For
            // example, with fadeDuration 0.5 and 0.2-second frames, alpha reaches 0.4, then 0.8,
            // then 1. The fade image stays active afterwards.
            if (fadeCounter >= fadeDuration)
            {
                fadeEnabled = false;
            }
        }

        if (flashEnabled)
        {
            flashCounter += Time.deltaTime;
            Color temp = flashImage.color;
            temp.a = Mathf.Lerp(1f, 0f, flashCounter / flashDuration);
            flashImage.color = temp;

            // Unlike the fade, the flash deactivates its image once the time is up.
            if (flashCounter >= flashDuration)
            {
                flashEnabled = false;
                flashImage.gameObject.SetActive(false);
            }
        }
    }

    public void SetTutorial()
    {
        tutorialObject.SetActive(true);
    }

    public void SetGame()
    {
        tutorialObject.SetActive(false);
        hudObject.SetActive(true);
        // All three labels are refreshed when the HUD appears, so they start out correct.
        UpdateCoinsUI();
        UpdateSunriseUI();
        UpdateFreezeUI();
    }

    public void SetPause()
    {
        pauseObject.SetActive(true);
    }

    public void ResumeGame()
    {
        pauseObject.SetActive(false);
    }

    public void SetLose()
    {
        hudObject.SetActive(false);
        loseObject.SetActive(true);
        // The lose coin count is copied once when the panel opens; it does not update afterwards.
        loseCoinsText.text = gameplay.CurrentCoins.ToString();
    }

    public void SetWin()
    {
        // This only hides the HUD. The win panel appears later, through OpenWinMenu.
        hudObject.SetActive(false);
    }

    public void OpenWinMenu()
    {
        winObject.SetActive(true);
    }

    public void SetFlash()
    {
        flashCounter = 0f;
        flashEnabled = true;

        flashImage.color = Color.white;
        flashImage.gameObject.SetActive(true);
    }

    public void SetFade()
    {
        fadeCounter = 0f;
        fadeEnabled = true;
        resetFade = false;

        fadeImage.color = Color.clear;
        fadeImage.gameObject.SetActive(true);
    }

    public void ResetFade()
    {
        fadeCounter = 0f;
        fadeEnabled = true;
        resetFade = true;

        fadeImage.color = Color.black;
        fadeImage.gameObject.SetActive(true);
    }

    public void UpdateCoinsUI()
    {
        coinsText.text = gameplay.CurrentCoins.ToString();
    }

    public void UpdateSunriseUI()
    {
        shieldsText.text = GameManager.Instance.totalSunrise.ToString();
    }

    public void UpdateFreezeUI()
    {
        freezesText.text = GameManager.Instance.totalFreeze.ToString();
    }

    public void DisableWatchAndWin()
    {
        watchAndWinButton.SetActive(false);
    }
}
