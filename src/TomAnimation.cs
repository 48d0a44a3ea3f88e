/*
 * Replays the character's menu animation at randomized intervals and responds to taps. A first tap
 * starts a short window; a second tap inside it, or the window timing out, restarts the clip and
 * reschedules the repeats. Each tap also queues a sound unless one is already pending.
 */
using UnityEngine;

public class TomAnimation : MonoBehaviour {
	
	[Header("Settings")]
	public Animator anim;
	public float clipDuration;
	public Vector2 limits;
	public float touchDuration;

	[Header("Clips")]
	public AnimationClip defaultClip;
	public AnimationClip doubleClip;

	[Header("Audio")]
	public float soundDelay;
	public AudioSource source;

	/// <summary>
	/// Taps counted inside the current window: 0 or 1.
	/// </summary>
	private int touchCount;

	private void Start ()
	{
		// The first delay and the repeat interval are each clipDuration plus a separate random
		// draw between limits.x and limits.y, so they can differ.
		InvokeRepeating("PlayAnimation", clipDuration + Random.Range(limits.x, limits.y), clipDuration + Random.Range(limits.x, limits.y));
	}

	public void TouchAnimation()
	{
		switch(touchCount)
		{
			case 0:
				touchCount++;
				Invoke("ResetTouch", touchDuration);
			break;
			
			case 1:
				// A second tap inside the window cancels the pending reset and does its work here
				// instead.
				if(IsInvoking("ResetTouch")) CancelInvoke("ResetTouch");

				touchCount = 0;
				anim.Play("TomMenu", 0, 0f);

				if(IsInvoking("PlayAnimation")) CancelInvoke("PlayAnimation");
				InvokeRepeating("PlayAnimation", clipDuration + Random.Range(limits.x, limits.y), clipDuration + Random.Range(limits.x, limits.y));
			break;
		}
		// Only one sound is pending at a time, so fast taps do not stack sounds.
		if(!IsInvoking("PlaySound")) Invoke("PlaySound", soundDelay);
	}

	/// <summary>
	/// Runs when the window expires after a single tap, with the same restart as a double tap.
	/// </summary>
	private void ResetTouch()
	{
		touchCount = 0;
		anim.Play("TomMenu", 0, 0f);

		if(IsInvoking("PlayAnimation")) CancelInvoke("PlayAnimation");
		InvokeRepeating("PlayAnimation", clipDuration + Random.Range(limits.x, limits.y), clipDuration + Random.Range(limits.x, limits.y));
	}

	private void PlayAnimation()
	{
		anim.Play("TomMenu", 0, 0f);
	}

	private void PlaySound()
	{
		// A clip that is already playing is not restarted.
		if(!source.isPlaying) source.Play();
	}
}
