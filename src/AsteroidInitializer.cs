/*
 * Picks a random asteroid size, initialises the Asteroid component with it, and sets random drift,
 * mass and angular drag.
 */
using UnityEngine;

public class AsteroidInitializer : MonoBehaviour {

	void Start()
	{
		var rb2d = GetComponent<Rigidbody2D>();
		var random = Random.Range(0, 100);
		AsteroidType type;

		// Choose asteroid type
		if (random > 75)
		{
			// 24%
			type = AsteroidType.LARGE;
		}
		else if (random > 33)
		{
			// 42%
			type = AsteroidType.MEDIUM;
		}
		else
		{
			// 34%
			type = AsteroidType.SMALL;
		}

		GetComponent<Asteroid>().InitAsteroid(transform.position, type, false, false, false, false);

		// The z part of the 3D unit vector is dropped, so drift speed is at most 2.
		rb2d.velocity = Random.onUnitSphere * 2;
		rb2d.mass = type.Mass;
		rb2d.angularDrag = type.AngularDrag;
	}
}
