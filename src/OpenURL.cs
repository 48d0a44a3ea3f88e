/*
 * Opens the address stored in url through Application.OpenURL whenever GoLink is called.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
	public string url;

	public void GoLink()
	{
        Application.OpenURL(url);
    }
}
