/*
 * Lets the player type a name on the touch keyboard. Once input completes, the name is stored on
 * the game manager, the success event fires and the text field shows the name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class iOSKeyboardFieldName : MonoBehaviour {
    
    [Header("Settings")]
    public Text fieldText;

    [Header("Events")]
    public UnityEvent codeSucess;

    private GameManager gameManager;
    TouchScreenKeyboard keyboard;
    private bool done;

    void Start() {
        gameManager = GameManager.Instance;
        gameManager.enabled = true;
    }

    void Update()
    {
        if (keyboard != null) {
            if (keyboard.done) {
                // The done flag stops one finished input from being applied every frame;
                // OpenKeyboard clears it.
                if (!done) {
                    done = true;
                    ProjectManager.DebugMessage("iosKeyboardField: player name updated to: " + keyboard.text);
                    GameManager.Instance.playerName = keyboard.text;
                    codeSucess.Invoke();
                    fieldText.text = keyboard.text;
                }
            }
        }
    }

    public void OpenKeyboard()
    {
        done = false;
        ProjectManager.DebugMessage("iOSKeyboardField: trying to open screen touch keyboard");
        // The current player name is the placeholder, shown while the typed text is empty.
        keyboard = TouchScreenKeyboard.Open(fieldText.text, TouchScreenKeyboardType.Default, false, false, false, true, gameManager.playerName);
    }
}
