using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Score popup spawned on a world canvas; it plays its own sound and removes itself after lifetime.
/// </summary>
public class ScoreText : MonoBehaviour
{
    [Header("Settings")]
    public float lifetime;

    [Header("References")]
    public Text text;
    public GameObject special;

    void Awake()
    {
        special.SetActive(false);
    }

    void Start()
    {
        // Start runs after the spawner's calls, so a mute set by PlayerMovement is already in place.
        GetComponent<AudioSource>().Play();
        Destroy(gameObject, lifetime);
    }

    public void SetText(int amount)
    {
        text.text = "+" + amount;
    }

    public void SetSpecial()
    {
        special.SetActive(true);
    }
}
