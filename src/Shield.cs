/*
 * Plays the start, loop and end animations of a shield effect and tracks how long it has been on.
 * Awake makes it ignore collisions with the player's colliders, found on the root's first child,
 * then hides it until SetShield shows it.
 */
using UnityEngine;

public class Shield : MonoBehaviour {
    #region Variables
    public Animation anim;

    private bool isEnabled;
    private float timeCounter;
    #endregion

    #region Properties
    public float TimeCounter {
        get {
            return timeCounter;
        }
    }

    public bool IsEnabled {
        get {
            return isEnabled;
        }
    }
    #endregion

    #region Methods
    private void Awake() {
        Collider2D[] playerColliders = transform.root.GetChild(0).GetComponent<PlayerMovement>().colliders;
        Collider2D thisCollider = GetComponent<Collider2D>();

        for (int i = 0; i < playerColliders.Length; i++) {
            Physics2D.IgnoreCollision(playerColliders[i], thisCollider);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The timer resets to zero whenever the shield is off, so TimeCounter measures only the
    /// current activation.
    /// </summary>
    private void Update() {
        if (isEnabled) {
            timeCounter += Time.deltaTime;
        }
        else {
            timeCounter = 0;
        }
    }

    public void SetShield() {
        timeCounter = 0;
        // Cancelling a pending hide keeps an earlier DisableShield from hiding a shield that has
        // just been re-enabled.
        CancelInvoke("HideShield");
        gameObject.SetActive(true);
        anim.Play("shield_start");
        // The loop starts after the length of the Animation's default clip.
        Invoke("ShieldLoop", anim.clip.length);
        isEnabled = true;
    }

    void ShieldLoop() {
        anim.Play("shield_loop");
    }

    public void DisableShield() {
        anim.Play("shield_end");
        Invoke("HideShield", anim.clip.length);
        isEnabled = false;
    }

    void HideShield() {
        gameObject.SetActive(false);
    }
    #endregion
}
