using UnityEngine;

/// <summary>
/// Bursts like PopCorn: the sweet is swapped for its explosion and the object is hidden afterwards.
/// </summary>
public class Candy : MonoBehaviour
{
    [Header("Explosion")]
    public GameObject explosion;
    public float explosionDuration;

    [Header("References")]
    public GameObject candy;
    public Collider2D coll;

    void Awake()
    {
        candy.SetActive(true);
        explosion.SetActive(false);
    }

    public void ExplodeCandy()
    {
        candy.SetActive(false);
        explosion.SetActive(true);
        coll.enabled = false;
        Invoke("HideCandy", explosionDuration);
    }

    void HideCandy()
    {
        gameObject.SetActive(false);
    }
}
