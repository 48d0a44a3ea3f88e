/*
 * Its only method hides the alien's object; it does not destroy it.
 */
using UnityEngine;

public class Alien : MonoBehaviour
{
    public void DestroyAlien()
    {
        gameObject.SetActive(false);
    }
}
