/*
 * Moves an object at a constant velocity. It uses either the given direction or a random one
 * picked once in Start, with each component within plus or minus its configured value.
 */
using UnityEngine;

public class PlanetMovement : MonoBehaviour
{
	public Vector3 direction;
	public bool noRandom;

	private Vector3 finalDirection;

	void Start()
	{
		if (noRandom)
		{
			finalDirection = direction;
		}
		else
		{
			finalDirection = new Vector3(Random.Range(-direction.x, direction.x),
				Random.Range(-direction.y, direction.y), Random.Range(-direction.z, direction.z));
		}
	}

	void Update()
	{
		// smoothDeltaTime keeps the drift steady across frames whose times vary.
		transform.Translate(finalDirection * Time.smoothDeltaTime);
	}
}
