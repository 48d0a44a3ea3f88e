/*
 * Pops a corn kernel sideways in a random direction. After duration it swaps the kernel for an
 * explosion whose child bodies scatter under random impulses. Those pieces fade out over
 * explosionDuration, then the whole object is deactivated. Awake caches the explosion's bodies and
 * sprites before hiding it.
 */
using UnityEngine;

public class PopCorn : MonoBehaviour
{
    [Header("Settings")]
    public float speed;
    public Vector2 popSpeed;
    public float duration;

    [Header("Explosion")]
    public GameObject explosion;
    public float explosionDuration;


    [Header("References")]
    public GameObject corn;
    public Collider2D coll;
    public Rigidbody2D rb;

    private bool exploded;
    private float timeCounter;
    private SpriteRenderer[] spriteRenderers;
    private Rigidbody2D[] rbs;

    private void Awake()
    {
        rbs = explosion.GetComponentsInChildren<Rigidbody2D>();
        spriteRenderers = explosion.GetComponentsInChildren<SpriteRenderer>();

        corn.SetActive(true);
        explosion.SetActive(false);
    }

    private void Start()
    {
        Vector2 pop = Vector2.zero;
        // The integer overload excludes the upper bound, so rand is 0 or 1. A 1 sends the pop
        // left.
        int rand = Random.Range(0,2);
        pop.x = rand == 1 ? -popSpeed.x : popSpeed.x;
        pop.y = popSpeed.y;
        rb.velocity = pop;

        // Invoke runs ExplodePopCorn once, duration seconds after Start.
        Invoke("ExplodePopCorn",duration);
    }

    private void Update()
    {
        // This caps the main body's speed at 5 units per second every frame.
        rb.velocity = Vector3.ClampMagnitude(rb.velocity,5f);

        if(exploded)
        {
            Color color = Color.clear;
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                color = spriteRenderers[i].color;
                // Lerp clamps its factor, so alpha falls linearly and stays at 0. For example,
                // explosionDuration 1 and timeCounter 0.25 give alpha 0.75.
                color.a = Mathf.Lerp(1,0,timeCounter / explosionDuration);
                spriteRenderers[i].color = color;
            }
            timeCounter += Time.deltaTime;
            if(timeCounter >= explosionDuration)
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        
    }

    public void ExplodePopCorn()
    {
        corn.SetActive(false);
        explosion.SetActive(true);
        coll.enabled = false;
        // Making the body kinematic with its collider off keeps the hidden kernel from moving or
        // colliding while the pieces fly.
        rb.isKinematic = true;
        exploded = true;
        for (int i = 0; i < rbs.Length; i++)
        {
            // Each piece gets its own impulse with x and y drawn independently from -speed to
            // speed.
            rbs[i].AddForce(new Vector2(Random.Range(-speed,speed),
                                        Random.Range(-speed,speed)),ForceMode2D.Impulse);
        }
    }
}
