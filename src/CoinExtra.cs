/*
 * Collect only deactivates the extra coin's own object.
 */
using UnityEngine;

public class CoinExtra : MonoBehaviour
{
    public void Collect()
    {
        gameObject.SetActive(false);
    }
}
