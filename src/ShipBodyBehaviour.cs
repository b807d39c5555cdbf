/*
 * Handles damage to a ship's hull. Trigger contacts from meleeing ships, projectiles and warship
 * projectiles lower Health through ApplyDamage and record who hit last. When Health first reaches
 * zero or below, DecideShipsFate awards the kill at most once per ship. Below zero it destroys the
 * ship with effects, wreckage, a megasplosive, recycling and a destroyed event; at exactly zero it
 * rolls for critical mode. A failed roll sets Health to -999 and runs the fate again, which
 * destroys the ship. The collider starts disabled and is enabled for melee or through
 * ActivateBodyCollider.
 */
using UnityEngine;

[RequireComponent(typeof(MegasplosiveSpawner))]

public class ShipBodyBehaviour : EntityBase
{
	public MegasplosiveSpawner MegasplosiveSpawner;
	public GameObject ShipExplosionEffect;
	public GameObject ShipWreckage;
	public AudioClip ShipExplosionClip;
	public int PlayerID;

	Collider2D _collider2D;
	DeathmatchScoringSystem _deathmatchScoringSystem;
	Color _playerColor;
	ShieldBehaviour _shieldBehaviour;
	ShipBehaviour _shipBehaviour;
	/// <summary>
	/// Set on the first fate decision so later damage does not repeat it; the recursive call inside
	/// DecideShipsFate does not check this flag.
	/// </summary>
	bool _shipsFateDecided = false;
	ShipSpriteBehaviour _shipSpriteBehaviour;
	GameObject _shipWreckageContainer;


	void Awake()
	{
		_collider2D = GetComponent<Collider2D>();
		_shipWreckageContainer = FindObjectOfType<ShipWreckageContainer>().gameObject;
	}

	void Start()
	{ 
		DeactivateBodyCollider();
		_deathmatchScoringSystem = FindObjectOfType<DeathmatchScoringSystem>();
		_shipBehaviour = GetComponentInParent<ShipBehaviour>();
		// Takes the first shield found under the parent ship.
		_shieldBehaviour = transform.parent.gameObject.GetComponentsInChildren<ShieldBehaviour>()[0];
		_playerColor = _shipBehaviour.FactionScriptableObject.Color;
		PlayerID = _shipBehaviour.PlayerID;
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		Vector3 otherPosition = other.transform.position;
		ShipBehaviour attackingShipBehaviour = other.gameObject.GetComponentInParent<ShipBehaviour>();
		if (attackingShipBehaviour && attackingShipBehaviour.IsInMelee)
		{
			if (_shipBehaviour.IsInvulnerable) { return; }
			// Bots cannot melee other bots, and invulnerable ships take no melee hit.
			if (_shipBehaviour.IsBot && attackingShipBehaviour.IsBot) { return; }
			LastHitPlayerID = attackingShipBehaviour.PlayerID;
			ApplyDamage(2);
			// Only a hit that leaves the body at 0 health or below (the kill is awarded) counts.
			if (Health < 1) { attackingShipBehaviour.GetComponent<MeleeController>().MeleeKills++; }
		}
		else
		{
			ProjectileBase projectile = other.gameObject.GetComponent<ProjectileBase>();
			if (projectile)
			{
				// A bot projectile passes through a bot ship and is not recycled.
				if (_shipBehaviour.IsBot && projectile.IsBotProjectile) { return; }
				LaserProjectile laserProjectile = other.gameObject.GetComponent<LaserProjectile>();
				if (laserProjectile && laserProjectile.IsReflected) { 
					Events.instance.Emit(new ReflectedProjectileHitEvent(projectile.OwnerID));
				}
				if (_shipBehaviour.IsCritical)
				{
					// Critical ships take no damage and are pushed away from the projectile
					// instead, with 90 for a laser and 200 for any other projectile.
					int force = (laserProjectile) ? 90 : 200;
					Vector3 pushDirection = transform.position - otherPosition;
					_shipBehaviour.AddForce(pushDirection, force);
				} else if (!_shipBehaviour.IsInvulnerable)
				{
					LastHitPlayerID = projectile.OwnerID;
					ApplyDamage(projectile.Damage);
				}
				// Every projectile that gets this far is recycled, whether it damaged the ship,
				// pushed it or hit an invulnerable ship.
				projectile.Recycle<ProjectileBase>();
			}
			else
			{
				WarshipProjectile warshipProjectile = other.gameObject.GetComponent<WarshipProjectile>();
				if (warshipProjectile)
				{
					// -1 credits no player with the hit.
					LastHitPlayerID = -1;
					if (_shipBehaviour.IsInvulnerable) { return; }
					ApplyDamage(warshipProjectile.Damage);
				}
			}
		}
	}

	public void SetTriggerDuringMelee() {
		_collider2D.isTrigger = true;
		_collider2D.enabled = true;
	}

	public void UnsetTriggerDuringMelee() {
		_collider2D.isTrigger = false;
		// The collider stays enabled when the shield is at 0 or below, so the body stays hittable.
		if (_shieldBehaviour.Health > 0) {
			_collider2D.enabled = false;
		}
	}

	bool _playerIsBehind() {
		int leadersPlayerID = _deathmatchScoringSystem.GetLeadersPlayerID();
		// With no leader (-1), nobody counts as behind.
		if (leadersPlayerID == -1) { return false; }
		return leadersPlayerID != PlayerID;
	}

	void _spawnMegasplosive(bool trackPlayerID)
	{
		Instantiate(ShipExplosionEffect, transform.position, Quaternion.identity);
		if (_shipBehaviour.IsCritical)
		{
			MegasplosiveSpawner.Origin = MegasplosiveSpawner.Origins.Critical;
		}
		MegasplosiveSpawner.ExplosionMaxRadius = 12.0f;
		MegasplosiveSpawner.ExplosionForce = 0.0f;
		MegasplosiveSpawner.Color = _playerColor;
		if (trackPlayerID)
		{
			// The megasplosive is credited to this ship's own ID only when trackPlayerID is true.
			MegasplosiveSpawner.LastHitPlayerID = PlayerID;
		}
		MegasplosiveSpawner.Spawn(new Vector3());
	}

	void SpawnShipWreckage(int count)
	{
		for (int i = 0; i < count; i++) {
			// Each piece spawns within one unit of the ship and is thrown outward by its offset
			// times 15 to 23.
			GameObject wreckage = ShipWreckage.Spawn((Vector3)((Vector2)transform.position + Random.insideUnitCircle));
			wreckage.transform.parent = _shipWreckageContainer.transform;
			wreckage.GetComponent<ShipWreckage>().SetColor(_playerColor);
			wreckage.GetComponent<Rigidbody2D>().AddForce ((wreckage.transform.position - transform.position) * Random.Range(15f, 23f), ForceMode2D.Impulse);
		}
	}

	public override void ApplyDamage(int damage)
	{
		if (_shipBehaviour.IsInvulnerable) { return; }
		Health -= damage;
		if (Health <= 0 && !_shipsFateDecided)
		{
			DecideShipsFate();
		}
	}

	public void DecideShipsFate(bool trackPlayerID = false)
	{
		_shipsFateDecided = true;

		// Health 0 also counts, so a kill is awarded when the ship goes critical, and the flag
		// blocks a second award when it later dies.
		if (Health < 1 && !_shipBehaviour.KillAwardedForThisShip) { 
			if (_shipBehaviour.IsBot) {
				Events.instance.Emit(new BotKillAwardedEvent(PlayerID, LastHitPlayerID));
			} else {
				Sprite spriteThatShotDown = _shipBehaviour.ShipScriptableObject.Sprite;
				Events.instance.Emit(new KillAwardedEvent(spriteThatShotDown, PlayerID, LastHitPlayerID));
			}
			_shipBehaviour.KillAwardedForThisShip = true;
		}

		// Below zero destroys the ship; exactly zero gives a chance of critical mode instead.
		if (Health < 0)
		{
			_shipBehaviour.IsDestroyed = true;
			RewiredVibrationService.Vibrate(0.6f, 0.8f);
			ScreenShakeHandler.Shake(ScreenShakeHandler.Preset.Huge);
			AudioHandler.PlayClipAt(ShipExplosionClip, transform.position, true, "Sfx");
			_collider2D.enabled = false;
			SpawnShipWreckage(Random.Range(6, 10));
			_spawnMegasplosive(trackPlayerID);
			// The whole ship is recycled before the destroyed event is emitted.
			transform.parent.Recycle<Transform>();
			Sprite shipSprite = _shipBehaviour.ShipScriptableObject.Sprite;
			if (_shipBehaviour.IsBot) {
				Events.instance.Emit(new BotDestroyedEvent(shipSprite, PlayerID, LastHitPlayerID));
			} else {
				Events.instance.Emit(new PlayerDestroyedEvent(PlayerID, LastHitPlayerID));
			}
		}
		else if (Health == 0)
		{
			var criticalThreshold = 0.2f;
			// The usual chance of critical mode is 20%; a deathmatch player who is not the leader
			// gets 70%.
			if (Game.instance.IsDeathmatch() && _playerIsBehind()) { criticalThreshold = 0.7f; }

			RewiredVibrationService.Vibrate(0.3f, 0.6f);
			ScreenShakeHandler.Shake(ScreenShakeHandler.Preset.Small);
			SpawnShipWreckage(Random.Range(3, 5));
			if (Random.value < criticalThreshold)
			{
				_shipBehaviour.EnterCriticalMode();
			}
			else
			{
				// -999 sends the recursive call into the destroy branch, with trackPlayerID at its
				// default of false.
				Health = -999;
				DecideShipsFate();
			}
		}
	}

	public void KilledByMegasplosion() {
		ApplyDamage(10);
	}

	public void SelfDestruct() {
		LastHitPlayerID = -1;
		ApplyDamage(10);
	}

	public void ActivateBodyCollider() {
		_collider2D.enabled = true;
	}
	
	public void DeactivateBodyCollider() {
		_collider2D.enabled = false;
	}
}
