/*
 * Sends a star across the screen by setting its position and Rigidbody2D velocity. Automatic stars
 * repeat this every duration seconds, and Update flips the sprite to face the motion.
 */
using UnityEngine;

public class ShootingStar : MonoBehaviour
{
	public bool manual;
	public float duration;
	public Vector2 velocity;
	public Rigidbody2D rb;

	private float positionY;
	private bool firstTime;

	void OnEnable()
	{
		// The first enable only sets the flag. Each later enable fires the star at once through
		// ShotStar.
		if (!firstTime)
		{
			firstTime = true;
		}
		else
		{
			ShotStar();
		}

		positionY = transform.position.y;

		if (!manual)
		{
			ResetShootingStar();
			Invoke("ResetShootingStar", duration);
		}

		// With duration zero the star resets once and removes itself after ten seconds.
		if (duration == 0)
		{
			Destroy(gameObject, 10.0f);
		}
	}

	void Update()
	{
		// A negative x scale mirrors the sprite while it moves right. At zero horizontal velocity
		// the scale is left unchanged.
		if (rb.velocity.x < 0)
		{
			transform.localScale = Vector3.one * 0.75f;
		}
		else if (rb.velocity.x > 0)
		{
			transform.localScale = new Vector3(-0.75f, 0.75f, 0.75f);
		}
	}

	void ResetShootingStar()
	{
		// Choice 1 starts at x = 5 with velocity.x negated, and choice 0 starts at x = -5 with
		// velocity.x as given. Both keep the height recorded on enable.
		int choice = Random.Range(0, 2);
		transform.position = new Vector3((choice == 1) ? 5 : -5,
			positionY, transform.position.z);
		rb.velocity = new Vector2((choice == 1) ? -velocity.x : velocity.x, velocity.y);

		if (duration > 0)
		{
			Invoke("ResetShootingStar", duration);
		}
	}

	// Se llama desde un botón.
	public void ShotStar()
	{
		ResetShootingStar();
		// Cancels the reset that ResetShootingStar just queued, so a manual shot flies once and is
		// destroyed after duration.
		CancelInvoke("ResetShootingStar");

		if (duration > 0)
		{
			Destroy(gameObject, duration);
		}
	}
}
