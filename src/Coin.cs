/*
 * Collect only deactivates the coin's own object.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public void Collect()
    {
        gameObject.SetActive(false);
    }
}
