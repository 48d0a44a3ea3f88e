/*
 * Drives an enemy that deactivates itself in Awake. Once active, it waits for its Intro animation
 * to end. Then it fires shotsCount projectiles, one every timer seconds, from shotPivot. Each shot
 * flashes a halo. After the last shot it triggers the GoAway animation and hides itself near that
 * animation's end.
 */
using UnityEngine;

public class SpaceMonkey : MonoBehaviour
{
    public enum MonkeyStates{INTRO,SHOT,MOVE2}
    public GameObject monkeyPrefab;
    public Transform shotPivot;
    public float timer;
    public Animator anim;
    public float bulletForce;
    public int shotsCount;
    public GameObject shotHalo;
    public float haloDelay;

    private MonkeyStates state;
    private float timeCounter;
    private int shotsCounter;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    private void Update() 
    {

        switch(state)
        {
            case MonkeyStates.INTRO:
                // State defaults to INTRO. It advances as soon as layer 0's current state is no
                // longer named Intro.
                if(!anim.GetCurrentAnimatorStateInfo(0).IsName("Intro"))
                {
                    state = MonkeyStates.SHOT;
                }
            break;

            case MonkeyStates.SHOT:
                timeCounter += Time.deltaTime;
                if(timeCounter >= timer)
                {
                    GameObject newBanana = Instantiate(monkeyPrefab, shotPivot.position, Quaternion.identity);
                    newBanana.name = monkeyPrefab.name;
                    
                    // A negative x scale marks a flipped sprite, so shots go right. Otherwise they
                    // go left.
                    if(transform.localScale.x < 0)
                    {
                        newBanana.GetComponent<Rigidbody2D>().velocity = Vector2.right * bulletForce;
                    }
                    else
                    {
                        newBanana.GetComponent<Rigidbody2D>().velocity = Vector2.left * bulletForce;
                    }
                    // Each projectile is destroyed five seconds after spawning, whether or not it
                    // hit anything.
                    Destroy(newBanana, 5.0f);

                    // A music setting of 0 silences the projectile's own AudioSource.
                    if(GameManager.Instance.music == 0)
                    {
                        newBanana.GetComponent<AudioSource>().mute = true;
                    }
                    shotHalo.SetActive(true);
                    // Every shot schedules its own DisableHalo, so the halo turns off haloDelay
                    // seconds after each shot.
                    Invoke("DisableHalo",haloDelay);
                    
                    timeCounter = 0;
                    shotsCounter++;
                    // For example, with shotsCount 3, shots fire at timer, 2×timer and 3×timer
                    // after the intro, then the monkey leaves. The counter is reset for the next
                    // run.
                    if(shotsCounter >= shotsCount)
                    {
                        shotsCounter = 0;
                        state = MonkeyStates.MOVE2;                        
                        anim.SetTrigger("GoAway");
                    }
                }
            break;

            case MonkeyStates.MOVE2:
                if(anim.GetCurrentAnimatorStateInfo(0).IsName("GoAway"))
                {
                    // Hiding waits until GoAway is the current state and more than 90 percent
                    // played, so transition frames are skipped.
                    if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    {
                        DestroyMonkey();
                    }
                }
            break;
        }
    }

    private void DisableHalo()
    {
        shotHalo.SetActive(false);
    }

    private void DestroyMonkey()
    {
        // The object is only deactivated, not destroyed. Its state fields keep their values.
        gameObject.SetActive(false);
    }
}
