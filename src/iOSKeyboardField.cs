/*
 * Checks a pass code typed on the touch-screen keyboard against two integer code lists held by the
 * game manager, and grants the matching reward. OpenKeyboard opens the keyboard and clears the
 * done flag; Update polls each frame until the keyboard reports done, then runs the check once. A
 * match in codes unlocks the shop's staff items. A match in socialCodes picks a reward from
 * unlockType at the same index and records the code in PlayerPrefs, so a second entry of that code
 * is refused. Start must run before input is handled, since the check reads the cached game
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class iOSKeyboardField : MonoBehaviour {

    /// <summary>
    /// The field's current text seeds the keyboard when it opens.
    /// </summary>
    [Header("Settings")]
    public Text fieldText;

    /// <summary>
    /// Invoked only on a match in the staff code list, never for social codes.
    /// </summary>
    [Header("Events")]
    public UnityEvent codeSucess;

    /// <summary>
    /// Cached in Start; Update reads the code lists, counters and unlock arrays from it.
    /// </summary>
    private GameManager gameManager;
    /// <summary>
    /// Stays null until OpenKeyboard runs, which keeps Update idle.
    /// </summary>
    TouchScreenKeyboard keyboard;
    /// <summary>
    /// Set once a finished input is handled, so later frames where keyboard.done is still true do
    /// nothing.
    /// </summary>
    private bool done;

    void Start() {
        gameManager = GameManager.Instance;
        gameManager.enabled = true;
    }

    void Update()
    {
        if (keyboard != null) {
            if (keyboard.done) {
                if (!done) {
                    Debug.Log(keyboard.text);
                    done = true;

                    // Both flags can end up true if the same number is in both lists, and then
                    // both reward branches below run.
                    bool passCodeValid = false;
                    bool socialPassCodeValid = false;
                    // Position of the matched social code, also used to index unlockType.
                    int codeIndex = 0;

                    for (int i = 0; i < gameManager.codes.Length; i++)
                    {
                        Debug.Log( "'" + keyboard.text + "'" + " == " + "'" + gameManager.codes[i] + "'");

                        int result = 0;
                        // The text is parsed again on every pass. Text that fails to parse leaves
                        // result at 0, so letters are compared as the number 0; "0042" parses to
                        // 42.
                        if (int.TryParse(keyboard.text, out result))
                        {
                            Debug.Log("Valid number");
                        }
                        else
                        {
                            Debug.Log("Used letters");
                        }

                        // The first match ends the search, since this list only needs to know
                        // whether any entry matches.
                        if (result == gameManager.codes[i])
                        {
                            passCodeValid = true;
                            break;
                        }
                        else if (result.CompareTo(gameManager.codes[i]) == 0)
                        {
                            passCodeValid = true;
                            break;
                        }
                    }

                    // Same parse-and-compare as the staff list, but the position of the match is
                    // kept.
                    for (int i = 0; i < gameManager.socialCodes.Length; i++)
                    {
                        Debug.Log("'" + keyboard.text + "'" + " == " + "'" + gameManager.socialCodes[i] + "'");

                        int result = 0;
                        if (int.TryParse(keyboard.text, out result))
                        {
                            Debug.Log("Valid number");
                        }
                        else
                        {
                            Debug.Log("Used letters");
                        }

                        if (result == gameManager.socialCodes[i])
                        {
                            socialPassCodeValid = true;
                            codeIndex = i;
                            break;
                        }
                        else if (result.CompareTo(gameManager.socialCodes[i]) == 0)
                        {
                            socialPassCodeValid = true;
                            codeIndex = i;
                        }
                    }

                    // The invalid-code popup appears only when neither list matched.
                    if (passCodeValid)
                    {
                        ProjectManager.DebugMessage("iosKeyboardField: unlocked all items from staff access");
                        GameObject.Find("ShopUI").GetComponent<ShopUI>().UnlockCode();
                        codeSucess.Invoke();
                        gameManager.ShowPopUp("Staff Access", "You have acess to staff items.");
                        gameManager.SetCodeUsed(keyboard.text);
                    }
                    else if (!socialPassCodeValid)
                    {
                        gameManager.ShowPopUp("Staff Access", "The password is invalid or it has been already used before.");
                    }

                    //social
                    if (socialPassCodeValid)
                    {
                        // The code's decimal text is the PlayerPrefs key; for example, code 1234
                        // uses the key "1234".
                        string keyStr = gameManager.socialCodes[codeIndex].ToString();

                        // Only the key's presence is checked, so the stored value is never read
                        // back.
                        if (!PlayerPrefs.HasKey (keyStr))
                        {
                            ProjectManager.DebugMessage("iosKeyboardField: access to staff items with success");
                            PlayerPrefs.SetString (keyStr, "asdf");

                            // unlockType runs parallel to socialCodes. A value outside 0 to 10
                            // matches no case, yet the code is still recorded, saved and passed to
                            // SetSocialCode below.
                            switch (gameManager.unlockType[codeIndex])
                            {
                                // Same shop unlock as a staff code, but codeSucess is not fired.
                                // This expects an active object named ShopUI carrying a ShopUI
                                // component.
                                case 0:
                                    //set all staff items status to available
                                    GameObject.Find("ShopUI").GetComponent<ShopUI>().UnlockCode();
                                    gameManager.ShowPopUp("Staff Access", "You have access to all staff items.");
                                    break;
                                // Each power-up case adds 10 to totalSunrise; cases 2 to 4 also
                                // add 10 to one other counter.
                                case 1:
                                    //unlock shield
                                    gameManager.totalSunrise += 10;
                                    gameManager.ShowPopUp("Staff Access", "You have access to 10 shield staff power ups.");
                                    break;
                                case 2:
                                    //unlock shield & freeze
                                    gameManager.totalFreeze += 10;
                                    gameManager.totalSunrise += 10;
                                    gameManager.ShowPopUp("Staff Access", "You have access to 10 freeze staff power ups.");
                                    break;
                                case 3:
                                    //unlock shield & little
                                    gameManager.totalLittle += 10;
                                    gameManager.totalSunrise += 10;
                                    gameManager.ShowPopUp("Staff Access", "You have access to 10 miniaturizer staff power ups.");
                                    break;
                                case 4:
                                    //unlock shield & weapon
                                    gameManager.totalBullets += 10;
                                    gameManager.totalSunrise += 10;
                                    gameManager.ShowPopUp("Staff Access", "You have access to 10 weapon staff power ups.");
                                    break;
                                // Cases 5 to 9 set unlockSkin entries 1 to 5, so the array needs
                                // at least six slots.
                                case 5:
                                    //set staff spaceship bought to true
                                    gameManager.unlockSkin[1] = 1;
                                    gameManager.ShowPopUp("Staff Access", "You have access to Japan Tunning staff spaceship.");
                                    break;
                                case 6:
                                    //set staff spaceship bought to true
                                    gameManager.unlockSkin[2] = 1;
                                    gameManager.ShowPopUp("Staff Access", "You have access to Camu Style staff spaceship.");
                                    break;
                                case 7:
                                    //set staff spaceship bought to true
                                    gameManager.unlockSkin[3] = 1;
                                    gameManager.ShowPopUp("Staff Access", "You have access to Ball staff spaceship.");
                                    break;
                                case 8:
                                    //set staff spaceship bought to true
                                    gameManager.unlockSkin[4] = 1;
                                    gameManager.ShowPopUp("Staff Access", "You have access to Tiny staff spaceship.");
                                    break;
                                case 9:
                                    //set staff spaceship bought to true
                                    gameManager.unlockSkin[5] = 1;
                                    gameManager.ShowPopUp("Staff Access", "You have access to Cabrio staff spaceship.");
                                    break;
                                case 10:
                                    //no ads
                                    gameManager.noAds = 1;
                                    gameManager.ShowPopUp("Staff Access", "You have access to staff and enabled No Ads feature.");
                                    break;
                            }

                            // Runs after the switch, so it sees the changed counters and flags.
                            gameManager.SaveData();
                            // Receives the raw typed text, not the parsed number.
                            gameManager.SetSocialCode(keyboard.text);
                        }
                        else
                        {
                            // Reached when the key already exists, meaning this code was redeemed
                            // before.
                            gameManager.ShowPopUp("Staff Access", "You have already used this pass code.");
                        }
                    }
                }
            }
        }
    }

    public void OpenKeyboard()
    {
        // Cleared so that Update handles the next completed input.
        done = false;
        ProjectManager.DebugMessage("iOSKeyboardField: trying to open screen touch keyboard");
        // The arguments are: the field text as initial text, the default layout, no autocorrect, a
        // single line, unmasked input, alert style, and "PASS CODE" as placeholder.
        keyboard = TouchScreenKeyboard.Open(fieldText.text, TouchScreenKeyboardType.Default, false, false, false, true, "PASS CODE");
    }
}
