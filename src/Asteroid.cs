/*
 * Drives a pooled 2D asteroid. InitAsteroid places it and sets its health from its AsteroidType.
 * It may turn a large asteroid into an ice, explosive or indestructible variant, then attaches a
 * pooled sprite child and sets collider and rigidbody values. Hits arrive through trigger and
 * particle callbacks and are sorted into melee, laser or missile, and warship cases, all ending in
 * ApplyDamage, which picks a hit or explosion sound from the health left. On destruction it raises
 * an EntityDestroyedEvent, fires a megasplosion if it is explosive, and returns its children and
 * itself to their pools. OnEnable clears the variant flags, so each reuse starts regular and
 * relies on InitAsteroid to set type, health and children again.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Asteroid : EntityBase, IDamageable
{
    public GameObject ExplosiveLightPrefab;
    public GameObject ExplosiveAsteroidSpriteRendererPrefab;
    public GameObject IceAsteroidSpriteRendererPrefab;
    public GameObject MediumIceAsteroidSpriteRendererPrefab;
    public GameObject SmallIceAsteroidSpriteRendererPrefab;
    public GameObject IndestructibleAsteroidSpriteRendererPrefab;
    public GameObject RegularAsteroidLargeSpriteRenderer;
    public GameObject RegularAsteroidMediumSpriteRenderer1;
    public GameObject RegularAsteroidMediumSpriteRenderer2;
    public GameObject RegularAsteroidMediumSpriteRenderer3;
    public GameObject RegularAsteroidSmallSpriteRenderer1;
    public GameObject RegularAsteroidSmallSpriteRenderer2;
    public GameObject RegularAsteroidSmallSpriteRenderer3;
    public ParticleSystem AsteroidHitParticleSystem;
    public AudioClip ExplosionClip;
    public AudioClip ExplosionSmallClip;
    public AudioClip HitClip;
    public AudioClip IceHitClip;
    /// <summary>
    /// Variant flags are set only by the _make methods and cleared in OnEnable; any of them makes
    /// _isMutated true, which skips the random regular sprite and the extra small collider.
    /// </summary>
    public bool IsExplosive;
    public bool IsIndestructible;
    public bool IsReflective;
    /// <summary>
    /// Supplies Health, ColliderRadius, Mass, AngularDrag and InitialSpeed in InitAsteroid, and is
    /// compared against LARGE, MEDIUM and SMALL to choose sprites, sounds and which projectiles get
    /// recycled.
    /// </summary>
    public AsteroidType Type;
    private CircleCollider2D _circleCollider;
    private CircleCollider2D _smallAsteroidCircleCollider;
    private GameObject _explosiveLight;
    private Rigidbody2D _rigidbody;
    private MegasplosiveSpawner _megasplosiveSpawner;
    private SpriteFlash _spriteFlash;
    private GameObject _spriteRendererGameObject;
    private Sprite [] _spriteResources;
    /// <summary>
    /// Holds Type.Health from InitAsteroid, kept even when _makeIndestructible raises Health to
    /// 1000; it is zero until InitAsteroid runs.
    /// </summary>
    private int _startingHealth;

    private void Awake()
    {
        _circleCollider = GetComponent<CircleCollider2D>();
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    /*
     * Create pools for spawning.
     */
    private void Start()
    {
        // Pre-creates pooled copies of the sprite and light prefabs that InitAsteroid and the
        // variant methods take with Spawn, with 15 for the large regular sprite and 20 for each
        // medium and small one.
        RegularAsteroidLargeSpriteRenderer.CreatePool(15);
        RegularAsteroidMediumSpriteRenderer1.CreatePool(20);
        RegularAsteroidMediumSpriteRenderer2.CreatePool(20);
        RegularAsteroidMediumSpriteRenderer3.CreatePool(20);
        RegularAsteroidSmallSpriteRenderer1.CreatePool(20);
        RegularAsteroidSmallSpriteRenderer2.CreatePool(20);
        RegularAsteroidSmallSpriteRenderer3.CreatePool(20);
        ExplosiveAsteroidSpriteRendererPrefab.CreatePool(10);
        ExplosiveLightPrefab.CreatePool(10);
        IceAsteroidSpriteRendererPrefab.CreatePool(10);
        MediumIceAsteroidSpriteRendererPrefab.CreatePool(10);
        IndestructibleAsteroidSpriteRendererPrefab.CreatePool(10);
    }

    /*
     * Reset all flags and local scale when it's enabled.
     */
    private void OnEnable()
    {
        // Pooled asteroids come back through OnEnable, so this undoes the scale grown on explosive
        // hits, the variant flags, the last hitter and the trigger switch made for small
        // asteroids.
        transform.localScale = Vector3.one;
        _startingHealth = 0;
        IsExplosive = false;
        IsReflective = false;
        IsIndestructible = false;
        LastHitPlayerID = -1;
        _circleCollider.isTrigger = false;
    }

    private void OnParticleCollision(GameObject other)
    {
        // Matches by GameObject name: a Shockwave particle hit goes to ReceiveShockwave and a Fire
        // particle hit deals 2 damage, while other particle systems do nothing.
        if (other.name == "Shockwave")
        {
            ReceiveShockwave(other);
        }
        else if (other.name == "Fire")
        {
            ApplyDamage(2);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        
    }

    /*
     * Lasers, missiles, or warship projectiles hit.
     */
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Searches up the parent chain, so a hit on any child collider of a ship finds the ship.
        ShipBehaviour otherShip = other.gameObject.GetComponentInParent<ShipBehaviour>();

        // Handle melee first, getting it out of the way.
        if (otherShip && otherShip.IsInMelee)
        {
            // Melee credits the ship and returns early, so a meleeing ship's colliders are not
            // also handled as projectiles.
            LastHitPlayerID = otherShip.PlayerID;
            _applyMeleeDamage(other);
            
            return;
        }
        
        // Unity's object-to-bool conversion makes each lookup true when the component is present.
        var isLaser = (bool) other.gameObject.GetComponent<LaserProjectile>();
        bool isMissile = (bool) other.gameObject.GetComponent<MissileProjectile>();
        bool isWarship = (bool) other.gameObject.GetComponent<WarshipProjectile>();
        var isProjectile = isLaser || isMissile;
        
        if (isProjectile)
        { 
            _handleProjectile(other, isLaser);
        }

        if (isWarship)
        {
            _handleWarshipProjectile(other);
        }
    }
    
    /*
     * Overridden to play hit/explosion clips.
     */
    public override void ApplyDamage(int damage)
    {
        // Health is reduced before _playSounds reads it, so the hit that takes Health to 0 or
        // below plays an explosion clip instead of the hit clip.
        base.ApplyDamage(damage);
        _playSounds();
    }

    public override void DamageableDestroyed()
    {
        // The event is raised and the megasplosion fired before RecycleChildren, which recycles
        // the spawner and clears the reference.
        Events.instance.Emit(new EntityDestroyedEvent(gameObject, transform.position));
        
        if (_megasplosiveSpawner != null)
        {
            _spawnMegasplosive();
        }
        
        RecycleChildren();
        gameObject.Recycle();
    }

    public int GetStartingHealth()
    {
        return _startingHealth;
    }

    public void InitAsteroid(Vector2 spawnPosition, AsteroidType asteroidType, 
        bool startWithRandomVelocity = false, bool randomlyMutate = false, 
        bool spawnMediumIce = false, bool spawnSmallIce = false)
    {
        transform.position = spawnPosition;
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(0f, 360f));
        Type = asteroidType;
        // SetHealth runs before any variant is chosen, so _makeIndestructible can overwrite Health
        // afterwards.
        SetHealth(Type.Health);
        _startingHealth = Type.Health;
        
        // Randomly mutate or spawn as ice asteroid that reflects lasers.
        if (spawnMediumIce || spawnSmallIce)
        {
            // Ice flags take precedence over randomlyMutate, so a LARGE asteroid asked for medium
            // ice is never also mutated.
            _makeReflective(spawnMediumIce, spawnSmallIce);
        }
        else if (Type == AsteroidType.LARGE && randomlyMutate)
        { 
            _randomlyMutate();
        }
        
        // Regular asteroids need to get a random sprite.
        if (!_isMutated())
        {
            _initRegularSprite();
        }

        // Uses the child spawned in one of the branches above, and the SpriteFlash is then read
        // from that same child.
        _updateSpriteRenderer();
        _spriteFlash = _spriteRendererGameObject.GetComponent<SpriteFlash>();
        _circleCollider.radius = Type.ColliderRadius;
        
        // Regular small asteroids need a separate collider so they don't bounce off the ship.
        if (!_isMutated())
        {
            _initSmallCollider();
        }
        
        // Runs last so that the mass 40 and angular drag 3 set by _makeIndestructible are not
        // replaced by the type's values.
        _setRigidbodyProperties(startWithRandomVelocity);
    }

    public void RecycleChildren()
    {
        // Each reference is nulled after recycling, so a second call skips it and the next
        // InitAsteroid starts with none of the old children.
        if (_spriteRendererGameObject != null)
        {
            _spriteRendererGameObject.gameObject.Recycle();
            _spriteRendererGameObject = null;
        }

        if (_smallAsteroidCircleCollider != null)
        {
            _smallAsteroidCircleCollider.Recycle<CircleCollider2D>();
            _smallAsteroidCircleCollider = null;
        }

        if (_megasplosiveSpawner != null)
        {
            _megasplosiveSpawner.Recycle();
            _megasplosiveSpawner = null;
        }

        if (_explosiveLight != null)
        {
            _explosiveLight.Recycle();
            _explosiveLight = null;
        }
    }
    
    /// <summary>
    /// Shared tail of the projectile paths: damage first, then a hit effect at the projectile's
    /// position.
    /// </summary>
    private void _doProjectile(int damage, Vector3 otherPosition)
    {
        ApplyDamage(damage);
        
        if (AsteroidHitParticleSystem != null)
        {
            _instantiateAsteroidHitPS(otherPosition);
        }
    }
    
    private void _handleProjectile(Collider2D other, bool isLaser)
    {
        ProjectileBase projectile = other.gameObject.GetComponent<ProjectileBase>();
        var otherPosition = other.transform.position;
        // Player projectiles credit their owner, which _spawnMegasplosive later passes on.
        LastHitPlayerID = projectile.OwnerID;

        // Ice asteroids reflect lasers.
        if (IsReflective && isLaser)
        {
            // A reflected laser survives, a medium asteroid recycles lasers only, a large one
            // recycles any laser or missile, and a small one recycles none.
            _reflectLaserProjectile(other);
        }
        else if (Type == AsteroidType.MEDIUM && isLaser)
        {
            projectile.Recycle();
        }
        else if (Type == AsteroidType.LARGE)
        {
            projectile.Recycle();
        }
        
        _scaleExplosivesLarger();
        
        if (!IsIndestructible)
        {
            _spriteFlash.Flash();
        }
        
        // Indestructible asteroids get knocked back by projectiles.
        if (IsIndestructible)
        {
            // The impulse points from the projectile to the asteroid and grows with their
            // distance: an offset of (1, 0) gives (5, 0) for a laser and (15, 0) for a missile.
            var forceMultiplier = isLaser ? 5 : 15;
            _rigidbody.AddForce((transform.position - otherPosition) * forceMultiplier, ForceMode2D.Impulse);
        }
        
        _doProjectile(projectile.Damage, otherPosition);
    }

    private void _handleWarshipProjectile(Collider2D other)
    {
        WarshipProjectile projectile = other.gameObject.GetComponent<WarshipProjectile>();
        Vector3 otherPosition = other.transform.position;
        // Warship hits credit no player.
        LastHitPlayerID = -1;
        
        // Only large
        if (Type == AsteroidType.LARGE)
        {
            projectile.Recycle();
        }
        
        if (!IsIndestructible)
        {
            _spriteFlash.Flash();
        }
        
        _scaleExplosivesLarger();
        _doProjectile(projectile.Damage, otherPosition);
    }

    private bool _isMutated()
    {
        return IsReflective || IsIndestructible || IsExplosive;
    }
    
    /*
     * Icy asteroids reflect lasers.
     */
    private void _makeReflective(bool spawnMedium = false, bool spawnSmall = false)
    {
        IsReflective = true;

        // Medium wins if both flags are true; with neither, as when called from _randomlyMutate,
        // the large ice sprite is used.
        if (spawnMedium)
        {
            _spriteRendererGameObject = MediumIceAsteroidSpriteRendererPrefab.Spawn();
        }
        else if (spawnSmall)
        {
            _spriteRendererGameObject = SmallIceAsteroidSpriteRendererPrefab.Spawn();
        }
        else
        {
            _spriteRendererGameObject = IceAsteroidSpriteRendererPrefab.Spawn();
        }
    }

    /*
     * Big explosions otherwise known as "Megasplosives" spawn multiple smaller explosions.
     */
    private void _makeExplosive()
    {
        IsExplosive = true;
        _spriteRendererGameObject = ExplosiveAsteroidSpriteRendererPrefab.Spawn();
        // The spawner lives on this asteroid and is only configured and fired in
        // _spawnMegasplosive.
        _megasplosiveSpawner = gameObject.AddComponent<MegasplosiveSpawner>();
        _explosiveLight = ExplosiveLightPrefab.Spawn();
        _explosiveLight.transform.parent = gameObject.transform;
        // The light sits at the asteroid's center, offset by -0.8 on local z, and follows it as a
        // child.
        _explosiveLight.transform.localPosition = new Vector3(0.0f, 0.0f, -0.8f);
    }
    
    /*
     * Indestructible asteroids can't be destroyed but can be melee'd away.
     * They have knockback.
     */
    private void _makeIndestructible()
    {
        IsIndestructible = true;
        // Overrides the Health from SetHealth, while the stored starting health stays Type.Health.
        Health = 1000;
        _rigidbody.mass = 40.0f;
        _rigidbody.angularDrag = 3.0f;
        // Clears any velocity already present, though _setRigidbodyProperties may still add a
        // random impulse afterwards.
        _rigidbody.velocity = Vector3.zero;
        _spriteRendererGameObject = IndestructibleAsteroidSpriteRendererPrefab.Spawn();
    }

    private void _applyMeleeDamage(Collider2D other)
    {
        // Melee always deals 4 damage; against an indestructible asteroid the ship's melee is
        // interrupted instead of flashing the sprite.
        ApplyDamage(4);
        
        if (!IsIndestructible)
        {
            _spriteFlash.Flash();
        }
        else
        {
            
            MeleeController otherMeleeController = other.gameObject.GetComponentInParent<MeleeController>();
            otherMeleeController.InterruptMelee();
        }
        
        if (AsteroidHitParticleSystem != null)
        {
            _instantiateAsteroidHitPS(other.transform.position);
        }
    }

    /*
     * Grab a sprite of the correct size for spriteRendererGameObject.
     */
    private void _initRegularSprite()
    {
        if (Type == AsteroidType.LARGE)
        {
            _spriteRendererGameObject = RegularAsteroidLargeSpriteRenderer.Spawn();
        }
        else if (Type == AsteroidType.MEDIUM)
        {
            // Medium and small asteroids pick one of three sprites, so rand 0.5 gives variant 2
            // and rand 0.8 gives variant 3.
            var rand = Random.value;
            if (rand < 0.33f)
            {
                _spriteRendererGameObject = RegularAsteroidMediumSpriteRenderer1.Spawn();
            }
            else if (rand > 0.33f && rand < 0.67f)
            {
                _spriteRendererGameObject = RegularAsteroidMediumSpriteRenderer2.Spawn();
            }
            else
            {
                _spriteRendererGameObject = RegularAsteroidMediumSpriteRenderer3.Spawn();
            }
        }
        else if (Type == AsteroidType.SMALL)
        {
            var rand = Random.value;
            if (rand < 0.33f)
            {
                _spriteRendererGameObject = RegularAsteroidSmallSpriteRenderer1.Spawn();
            }
            else if (rand > 0.33f && rand < 0.67f)
            {
                _spriteRendererGameObject = RegularAsteroidSmallSpriteRenderer2.Spawn();
            }
            else
            {
                _spriteRendererGameObject = RegularAsteroidSmallSpriteRenderer3.Spawn();
            }
        }
    }

    private void _initSmallCollider()
    {
        // Only regular SMALL asteroids get the extra collider, and the ignore pairs cover the
        // Player-tagged objects found at this moment.
        if (Type == AsteroidType.SMALL)
        {
            _smallAsteroidCircleCollider = gameObject.AddComponent<CircleCollider2D>();
            _smallAsteroidCircleCollider.radius = Type.ColliderRadius;
            // For regular small asteroids the main collider becomes a trigger, while the added solid
            // collider of the same radius takes over physical contact; both ignore every
            // Player-tagged collider.
            _circleCollider.isTrigger = true;
            var players = GameObject.FindGameObjectsWithTag("Player");
            
            foreach (var player in players)
            {
                Physics2D.IgnoreCollision(_circleCollider, player.GetComponent<Collider2D>());
                Physics2D.IgnoreCollision(_smallAsteroidCircleCollider, player.GetComponent<Collider2D>());
            }
        }
    }

    private void _instantiateAsteroidHitPS(Vector3 otherPosition)
    {
        // The effect is rotated about the x axis by the angle between the asteroid and projectile
        // positions, taken as vectors from the world origin.
        Instantiate(AsteroidHitParticleSystem, otherPosition,
            Quaternion.AngleAxis(Vector3.Angle(transform.position, otherPosition), Vector3.right));
    }
    
    private void _playSounds()
    {        
        // Ice asteroids always play the quieter ice clip, even on the killing hit; for the others,
        // the Health left after the damage chooses between explosion and hit.
        if (IsReflective)
        {
            AudioHandler.PlayClipAt(IceHitClip, transform.position, true, "Sfx", loop: false, volume: 0.5f);
        }
        else if (Health <= 0)
        {
            if (Type == AsteroidType.SMALL)
            {
                AudioHandler.PlayClipAt(ExplosionSmallClip, transform.position);
            }
            else
            {
                AudioHandler.PlayClipAt(ExplosionClip, transform.position);
            }
        }
        else
        {
            AudioHandler.PlayClipAt(HitClip, transform.position);
        }
    }
    
    /*
     * 25% chance to be reflective
     * 25% chance to be explosive
     * 25% chance to be indestructible
     * 25% chance to do nothing and be a regular asteroid
     */
    private void _randomlyMutate()
    {
        // Integer Random.Range excludes 100, so rand runs from 0 to 99: 26–50 gives ice, 51–75
        // explosive, 76–99 indestructible, and 0–25 stays regular, so for example 60 makes it
        // explosive.
        var rand = Random.Range(0, 100);
        
        if (rand > 25 && rand <= 50)
        {
            _makeReflective();
        }

        if (rand > 50 && rand <= 75)
        {
            _makeExplosive();
        }
        else if (rand > 75)
        {
            _makeIndestructible();
        }
    }
    
    /*
     * Reflect the laser projectile.
     */
    private void _reflectLaserProjectile(Collider2D laserCollider)
    {
        var laserProjectile = laserCollider.gameObject.GetComponent<LaserProjectile>();
        // The laser is handed the asteroid's center to reflect from.
        laserProjectile.Reflect(transform.position);
    }

    /*
     * If the asteroid is explosive, scale it slightly bigger on hit.
     */
    private void _scaleExplosivesLarger()
    {
        // Only explosive variants grow on hit, and OnEnable restores scale one on reuse.
        if (IsExplosive)
        {
            transform.DOScale(transform.localScale *= 1.15f, 0.3f).SetEase(Ease.InOutElastic);
        }
    }
    
    private void _setRigidbodyProperties(bool startWithRandomVelocity)
    {
        if (!IsIndestructible)
        {
            _rigidbody.mass = Type.Mass;
            _rigidbody.angularDrag = Type.AngularDrag;
        }

        if (startWithRandomVelocity)
        {
            // onUnitSphere is 3D and its z part is dropped by the 2D AddForce, so the impulse is
            // at most InitialSpeed and often smaller.
            _rigidbody.AddForce(Random.onUnitSphere * Type.InitialSpeed, ForceMode2D.Impulse);
        }
    }
    
    private void _spawnMegasplosive()
    {
        // Uses fixed settings for asteroid megasplosions and carries the last hitter's ID along
        // with them.
        _megasplosiveSpawner.Origin = MegasplosiveSpawner.Origins.ExplosiveAsteroid;
        _megasplosiveSpawner.Color = new Color(1.0f, 0.6f, 0.6f);
        _megasplosiveSpawner.ExplosionMaxRadius = 12.0f;
        _megasplosiveSpawner.ExplosionForce = 0.0f;
        _megasplosiveSpawner.LastHitPlayerID = LastHitPlayerID;
        _megasplosiveSpawner.Spawn(default(Vector3));
    }

    private void _updateSpriteRenderer()
    {
        // Parents the pooled sprite to the asteroid and zeroes its local offset and rotation, so
        // it follows the body's movement and spin.
        _spriteRendererGameObject.transform.parent = transform;
        _spriteRendererGameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        _spriteRendererGameObject.transform.localRotation = Quaternion.identity;
    }
}
