/*
 * Flashes the wreck's sprite if one is set, then 2.5 seconds later spawns a large megasplosion and
 * removes itself.
 */
using UnityEngine;

public class MissileWrecked : MonoBehaviour {

	public MegasplosiveSpawner MegasplosiveSpawner;
	public SpriteFlash SpriteFlash;

	// Use this for initialization
	public void Start () {
		if (SpriteFlash != null)
			SpriteFlash.Flash();

		// Invoke finds the method by name, so renaming SpawnMegasplosion breaks the delay.
		Invoke("SpawnMegasplosion", 2.5f);
	}

	public void SpawnMegasplosion()
	{

		MegasplosiveSpawner.ExplosionMaxRadius = 80f;
		MegasplosiveSpawner.ExplosionForce = 500f;
		MegasplosiveSpawner.Spawn(Vector3.zero);
		Destroy(gameObject);
	}
}
