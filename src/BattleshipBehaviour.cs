/*
 * A destructible warship that fires aimed projectiles, takes weapon and melee hits, and ends in a
 * chain of explosions. On enable it resets collider, sprite and explosion flag, rolls health from
 * the player count, and schedules a self-repeating fire coroutine to start at 25 s and stop at 130
 * s. Hits arrive through OnTriggerEnter2D and OnParticleCollision and go through ApplyDamage,
 * which swaps damage sprites by the remaining health fraction. At zero, DamageableDestroyed runs a
 * timed explosion sequence through the attached MegasplosiveSpawner, then calls
 * gameObject.Recycle.
 */
using System.Collections;
using Braridex;
using UnityEngine;

public class BattleshipBehaviour : EntityBase, IDamageable
{
    public AudioClip FreighterHitClip;
    public Transform ProjectileSpawnPoint;
    public SpriteFlash SpriteFlash;
    public GameObject WarshipProjectilePrefab;
    public Sprite BattleshipHealthySprite;
    public Sprite BattleshipDamaged1Sprite;
    public Sprite BattleshipDamaged2Sprite;
    public Sprite BattleshipDestroyedSprite;
    public AudioClip WarshipFireClip1;
    public AudioClip WarshipFireClip2;
    public AudioClip WarshipFireClip3;

    private PolygonCollider2D _polygonCollider;
    private Coroutine _fireCoroutine;
    /// <summary>
    /// Guards DamageableDestroyed so the explosion sequence starts once, even though each further
    /// hit at zero health calls it again. OnEnable resets it for reuse.
    /// </summary>
    private bool _megasplosivesSpawned;
    private MegasplosiveSpawner _megasplosiveSpawner;
    private SpriteRenderer _spriteRenderer;
    /// <summary>
    /// Kept so ApplyDamage can express the current Health as a fraction of it.
    /// </summary>
    private int _startingHealth;
    private WaitForSeconds _crazyLargeExplosionWaitTime = new WaitForSeconds(0.7f);
    private WaitForSeconds _fireCooldownTime = new WaitForSeconds(3.35f);
    private WaitForSeconds _randomMegasplosivesWaitTime = new WaitForSeconds(0.35f);
    private WaitForSeconds _warshipRecycleWaitTime = new WaitForSeconds(0.85f);

    private void Awake ()
    {
        _polygonCollider = GetComponent<PolygonCollider2D>();
        _megasplosiveSpawner = GetComponent<MegasplosiveSpawner>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        WarshipProjectilePrefab.CreatePool(12);
    }

    private void OnEnable()
    {
        _polygonCollider.enabled = true;
        _spriteRenderer.sprite = BattleshipHealthySprite;
        _megasplosivesSpawned = false;

        // Rolled before SetHealth so the damage fraction uses the same baseline.
        _startingHealth = _calculateWarshipStartingHealth();
        SetHealth(_startingHealth);

        this.InvokeLater(25f, () =>
        {
            _fireCoroutine = StartCoroutine(_fire());
        });

        // _fire starts a fresh coroutine for each shot and stores it here, so stopping the stored
        // one ends the pending shot and with it the chain.
        this.InvokeLater(130f, () =>
        {
            StopCoroutine(_fireCoroutine);
        });
    }

    private int _calculateWarshipStartingHealth()
    {
        var numPlayers = Game.instance.GetComponent<PlayerHandler>().Players.Count;

        switch (numPlayers)
        {
            case 2:
              // Integer Random.Range excludes the maximum, so two players get 40 to 79. Player
              // counts outside 2 to 4 fall back to a fixed 75.
              return Random.Range(40, 80); 
            case 3:
              return Random.Range(60, 110); 
            case 4:
              return Random.Range(80, 140); 
            default:
              return 75;
        }
    }

    private IEnumerator _fire ()
    {
        yield return _fireCooldownTime;

        // Fallback aim with each component in -1 to 1, not normalized. It is used only when no
        // player target is found.
        Vector3 direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1, 1f), 0);
        Transform spawnPoint = ProjectileSpawnPoint;

        Transform targetPlayer = _getClosestPlayer();
        if (targetPlayer != null)
        {
            // Only x and y count; after normalizing, the direction has length 1 whatever the
            // distance.
            direction = ((Vector2)targetPlayer.position - (Vector2)transform.position);
            direction.Normalize();
        }

        _spawnWarshipProjectile(direction, spawnPoint);
        _playWarshipFireSfx();

        // Chains the next shot rather than looping, so each shot waits the 3.35 s cooldown at the
        // top of a new coroutine.
        _fireCoroutine = StartCoroutine(_fire());
    }

    private Transform _getClosestPlayer()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        Transform closestPlayer = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPos = transform.position;

        foreach(GameObject player in players)
        {
            // In survival, distance is ignored: the last non-bot player returned by the tag search
            // is chosen.
            if (Game.instance.IsSurvival())
            {
                if (!player.GetComponent<ShipBehaviour>().IsBot)
                    closestPlayer = player.transform;
            }
            else
            {
                Vector3 directionToPlayer = player.transform.position - currentPos;
                float dSqrToPlayer = directionToPlayer.sqrMagnitude;

                // Comparing squared distances skips the square root but keeps the same ordering.
                if (dSqrToPlayer < closestDistanceSqr)
                {
                    closestDistanceSqr = dSqrToPlayer;
                    closestPlayer = player.transform;
                }
            }

        }

        return closestPlayer;
    }

    private void _spawnWarshipProjectile (Vector3 direction, Transform spawnPoint)
    {
        var warshipProjectile = WarshipProjectilePrefab.Spawn(spawnPoint.position);
        var warshipProjectileScript = warshipProjectile.GetComponent<WarshipProjectile>();
        warshipProjectileScript.InitProjectile(direction);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
      // Do Nothing
    }

    private void OnParticleCollision (GameObject other)
    {
        if (other.name == "Fire")
        {
            ApplyDamage(1);
            SpriteFlash.Flash();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
      var shipBehaviour = other.gameObject.GetComponentInParent<ShipBehaviour>();
      // Melee contact is handled first and returns, so a meleeing ship is not also checked as a
      // projectile.
      if (shipBehaviour && shipBehaviour.IsInMelee)
      {
          _playWarshipHitSfx();
        // Set before damage so that, if this hit empties Health, the explosion sequence credits
        // this player.
        LastHitPlayerID = shipBehaviour.PlayerID;
        _applyMeleeDamage(other);
        return;
      }

      var isLaser = other.gameObject.GetComponent<LaserProjectile>();
      var isMissile = other.gameObject.GetComponent<MissileProjectile>();
      var isEnemyProjectile = isLaser || isMissile;
      // Only laser and missile projectiles count; any other trigger is ignored.
      if (!isEnemyProjectile) return;

      var projectileBase = other.gameObject.GetComponent<ProjectileBase>();
      LastHitPlayerID = projectileBase.OwnerID;
      ApplyDamage(projectileBase.Damage);
        _playWarshipHitSfx();
      SpriteFlash.Flash();
      // The projectile is recycled on impact, so it damages the ship once.
      projectileBase.Recycle<ProjectileBase>();
    }

    public override void ApplyDamage(int damage)
    {
        // Runs first, so Health is already reduced, and DamageableDestroyed may already have run,
        // before a sprite is picked.
        base.ApplyDamage(damage);

      // Example: starting health 80 with Health 40 gives 0.5, the first damage sprite. Health 20
      // gives 0.25, the second. Zero or below gives the destroyed sprite. Above 0.65 the sprite is
      // left unchanged.
      float healthPercentage = (float)Health / (float)_startingHealth;

      if (healthPercentage <= 0.65f && healthPercentage > 0.35f)
      {
          _spriteRenderer.sprite = BattleshipDamaged1Sprite;
      }
      else if (healthPercentage <= 0.35f && healthPercentage > 0.01f)
      {
          _spriteRenderer.sprite = BattleshipDamaged2Sprite;
      }
      else if (healthPercentage <= 0.01f)
      {
          _spriteRenderer.sprite = BattleshipDestroyedSprite;
      }
    }

    public override void DamageableDestroyed()
    {
        // Turning the collider off stops further trigger hits while the ship explodes.
        _polygonCollider.enabled = false;

        if (!_megasplosivesSpawned)
        {
            // _fireCoroutine is null until the firing loop first starts, hence the check.
            if (_fireCoroutine != null) StopCoroutine(_fireCoroutine);
            StartCoroutine(_randomMegasplosives());
        }
        _megasplosivesSpawned = true;
    }

    private void _applyMeleeDamage (Collider2D other)
    {
        // Melee deals a fixed 13 and cancels the attacker's melee through its MeleeController.
        ApplyDamage(13);
        SpriteFlash.Flash();
        var meleeController = other.gameObject.GetComponentInParent<MeleeController>();
        meleeController.InterruptMelee();
    }

    private void _playWarshipHitSfx()
    {
        AudioHandler.PlayClipAt(FreighterHitClip, transform.position);
    }

    private void _playWarshipFireSfx()
    {
        var randomAudioRoll = Random.value;

        // About a third of rolls pick each firing clip.
        if (randomAudioRoll < 0.33f)
        {
            AudioHandler.PlayClipAt(WarshipFireClip1, transform.position);
        }
        else if (randomAudioRoll > 0.33f && randomAudioRoll < 0.66)
        {
            AudioHandler.PlayClipAt(WarshipFireClip2, transform.position);
        }
        else
        {
            AudioHandler.PlayClipAt(WarshipFireClip3, transform.position);
        }
    }

    private IEnumerator _randomMegasplosives()
    {
        for (int x = 0; x < 5; x++)
        {
            // Integer Random.Range gives whole-unit offsets around the ship: x in -10 to 9, y in
            // -20 to 19.
            Vector3 randomPosition = new Vector3(Random.Range(-10, 10), Random.Range(-20, 20), 0);

            // The spawner's fields are set before every Spawn because Spawn copies them into the
            // new explosion. The force is set to zero here.
            _megasplosiveSpawner.Origin = MegasplosiveSpawner.Origins.Warship;
            _megasplosiveSpawner.LastHitPlayerID = LastHitPlayerID;
            _megasplosiveSpawner.ExplosionMaxRadius = 12f;
            _megasplosiveSpawner.ExplosionForce = 0;
            _megasplosiveSpawner.Color = new Color(Random.Range(0.3f, 0.6f), Random.Range(0.6f, 1.0f), Random.Range(0.6f, 1.0f), 1f);
            _megasplosiveSpawner.Spawn(transform.position + randomPosition);

            yield return _randomMegasplosivesWaitTime;
        }

        // Timeline: five small radius-12 blasts 0.35 s apart, a 0.7 s pause, one white radius-25
        // blast, then 0.85 s before the object is recycled.
        yield return _crazyLargeExplosionWaitTime;

        Vector3 rando = new Vector3(Random.Range(-10, 10), Random.Range(-20, 20), 0);

        _megasplosiveSpawner.Origin = MegasplosiveSpawner.Origins.Warship;
        _megasplosiveSpawner.LastHitPlayerID = LastHitPlayerID;
        _megasplosiveSpawner.ExplosionMaxRadius = 25f;
        _megasplosiveSpawner.ExplosionForce = 0;
        _megasplosiveSpawner.Color = new Color(1, 1, 1, 1);
        _megasplosiveSpawner.Spawn(transform.position + rando);

        yield return _warshipRecycleWaitTime;
        gameObject.Recycle();
    }
}
