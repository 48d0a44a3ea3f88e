/*
 * Runs a one-shot missile through four states: idle until launched, a delay, a flight shaped by an
 * animation curve, and a timed explosion before it hides itself. Start launches it at once unless
 * manual is set, in which case other code must call SetLaunch. DestroyMissile ends the flight
 * early or on time. Every timer only advances while the GameplayManager's CanUpdate is true.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    [Header("Motion")]
    public AnimationCurve curve;
    public float duration;
    public bool manual;

    [Header("Settings")]
    public float delay;
    public Vector2 speed;

    [Header("Die")]
    public float dieDuration;
    public GameObject missile;
    public GameObject explosion;
    public Collider2D coll;

    [Header("Audio")]
    public bool useAudio;
    public AudioSource source;

    [Header("References")]
    public GameplayManager manager;

    private float timeCounter;
    /// <summary>
    /// -1 is idle because Update has no case for it. SetLaunch moves it to 0 (waiting out delay),
    /// then 1 (flying), then DestroyMissile moves it to 2 (exploding).
    /// </summary>
    private int state = -1;

    private void Start()
    {
        if(!manager)
        {
            manager = FindObjectOfType<GameplayManager>();
        }

        // In manual mode Start leaves the collider as it was and the missile stays idle until
        // SetLaunch is called.
        if(!manual)
        {
            coll.enabled = true;
        }
        missile.SetActive(true);
        explosion.SetActive(false);
        if(!manual)
        {
            SetLaunch();
        }
    }

    private void Update()
    {
        if(manager.CanUpdate)
        {
            switch(state)
            {
                case 0:
                    timeCounter += Time.deltaTime;
                    if(timeCounter >= delay)
                    {
                        timeCounter = 0;
                        state = 1;
                    }
                break;

                case 1:
                    timeCounter += Time.deltaTime;
                    // The curve is sampled at normalized flight time. For example, with duration 2
                    // and timeCounter 0.5 it uses Evaluate(0.25). That value scales speed to give
                    // this frame's local-space step.
                    transform.Translate(speed * curve.Evaluate(timeCounter / duration));
                    // Flight ends on time alone. DestroyMissile resets the timer for the explosion
                    // phase.
                    if(timeCounter >= duration)
                    {
                        DestroyMissile();
                    }
                break;

                case 2:
                    timeCounter += Time.deltaTime;
                    if(timeCounter >= dieDuration)
                    {
                        timeCounter = 0;
                        // State stays 2 after hiding. Only SetLaunch restarts the cycle.
                        gameObject.SetActive(false);
                    }
                break;
            }
        }
    }


    public void SetLaunch()
    {
        state = 0;
        timeCounter = 0f;
        coll.enabled = true;
        // Re-enabling the object, the component and the missile's visual lets a missile that has
        // exploded and been hidden be launched again.
        gameObject.SetActive(true);
        this.enabled = true;
        missile.SetActive(true);
        explosion.SetActive(false);

        if(useAudio)
        {
            source.Play();
        }
    }

    /// <summary>
    /// Disabling the collider keeps an exploding missile from registering further hits while the
    /// explosion plays for dieDuration.
    /// </summary>
    public void DestroyMissile()
    {
        state = 2;
        timeCounter = 0f;
        missile.SetActive(false);
        explosion.SetActive(true);
        coll.enabled = false;
    }
}
