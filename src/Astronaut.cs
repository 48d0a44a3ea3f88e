/*
 * Collect only deactivates the astronaut's own object.
 */
using UnityEngine;

public class Astronaut : MonoBehaviour
{
    public void Collect()
    {
        gameObject.SetActive(false);
    }
}
