/*
 * Drives a wrecked ship: on start it plays the camera's enter transition and knocks itself with an
 * impulse, and when destroyed by damage or fire particles it shakes the screen, spawns explosions
 * and removes itself.
 */
using UnityEngine;

public class ShipWrecked : EntityBase {

	public GameObject ShipWreckage;
	public GameObject ShipExplosionEffect;

	public MegasplosiveSpawner MegasplosiveSpawner;

	// Use this for initialization
	public void Start () {
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTransitionsFX>()
			.TransitionEnter();

		GetComponent<Rigidbody2D>().AddForce(new Vector2(10, 10), ForceMode2D.Impulse);
	}

	public override void DamageableDestroyed()
	{
		ScreenShakeHandler.Shake(ScreenShakeHandler.Preset.Huge);
		Instantiate(ShipExplosionEffect, transform.position, Quaternion.identity);

		MegasplosiveSpawner.ExplosionMaxRadius = 10f;
		MegasplosiveSpawner.ExplosionForce = 500f;
		MegasplosiveSpawner.Spawn(Vector3.zero);
		Destroy(gameObject);
	}

	void OnParticleCollision(GameObject other)
	{
		// Particle systems are matched by exact object name, so renaming them stops these
		// reactions.
		if ( other.name == "Shockwave" )
		{
			ReceiveShockwave(other);
		}
		else if ( other.name == "Fire" )
		{
			DamageableDestroyed();
		}
	}
}
