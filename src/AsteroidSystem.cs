/*
 * Keeps the arena stocked with asteroids under a health budget. CurrentAsteroidHealthPool is the
 * summed starting health of live asteroids: every spawn adds to it, and destruction or an
 * out-of-bounds recycle subtracts from it. On the player-spawn event, startup fills the budget
 * inside the arena, then two self-restarting coroutines run. One recycles asteroids past the
 * margin each second unless paused, and the other tops up every two seconds from the arena edge.
 * Destroying a large or medium asteroid spawns smaller pieces, and AsteroidType holds the fixed
 * per-size settings.
 */
using System;
using System.Collections;
using Braridex;
using Braridex.Helpers;
using UnityEngine;

public class AsteroidSystem : MonoBehaviour
{
    public GameObject ExplosiveLightPrefab;
    public GameObject ExplosiveAsteroidSpriteRendererPrefab;
    public GameObject IndestructibleAsteroidSpriteRendererPrefab;
    public GameObject IceAsteroidSpriteRendererPrefab;
    public GameObject MediumIceAsteroidSpriteRendererPrefab;
    public GameObject SmallIceAsteroidSpriteRendererPrefab;
    public GameObject RegularAsteroidLargeSpriteRenderer;
    public GameObject RegularAsteroidMediumSpriteRenderer1;
    public GameObject RegularAsteroidMediumSpriteRenderer2;
    public GameObject RegularAsteroidMediumSpriteRenderer3;
    public GameObject RegularAsteroidSmallSpriteRenderer1;
    public GameObject RegularAsteroidSmallSpriteRenderer2;
    public GameObject RegularAsteroidSmallSpriteRenderer3;
    public GameObject AsteroidPrefab;
    public GameObject AsteroidContainer;
    /// <summary>
    /// Budgets used when 2, 3 or 4 players are present; any other count uses 30.
    /// </summary>
    public int MaxAsteroidHealthPool2Player;
    public int MaxAsteroidHealthPool3Player;
    public int MaxAsteroidHealthPool4Player;
    /// <summary>
    /// Running total of the starting health of spawned asteroids. Spawning raises it and removals
    /// lower it, and both fill loops compare it to the budget.
    /// </summary>
    public int CurrentAsteroidHealthPool;
    /// <summary>
    /// Sample count passed to Position.GetBestCandidate each time a spawn or target position is
    /// chosen.
    /// </summary>
    public int Samples = 3;

    private Arena _arena;
    private int _maxAsteroidHealthPool;
    /// <summary>
    /// Set by the storm system for the length of a storm; the cleanup coroutine waits while it is
    /// true.
    /// </summary>
    private bool _asteroidCleanupPaused;
    private WaitForSeconds _cleanUpOutOfBoundsAsteroidsDuration = new WaitForSeconds(1f);
    private WaitForSeconds _generateNewAsteroidsDuration = new WaitForSeconds(2f);

    private void Awake()
    {
        _arena = FindObjectOfType<Arena>();
        // Reads the player count at Awake, so the budget is fixed by the players registered then.
        _maxAsteroidHealthPool = _calculateMaxAsteroidHealthPool();
    }

    private void Start()
    {
        // Asks for a pool of 150 so Spawn and Recycle can reuse asteroid objects.
        AsteroidPrefab.CreatePool(150);
    }

    private void OnEnable()
    {
        Events.instance.AddListener<EntityDestroyedEvent>(HandleOnEntityDestroyed);
        Events.instance.AddListener<InitPlayersSpawnedEvent>(HandleOnInitPlayersSpawnedEvent);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EntityDestroyedEvent>(HandleOnEntityDestroyed);
        Events.instance.RemoveListener<InitPlayersSpawnedEvent>(HandleOnInitPlayersSpawnedEvent);
        StopAllCoroutines();
    }

    private void AsteroidSystemStartUp()
    {
        // Spawns without yielding until the budget is met, so the arena starts full in a single
        // frame.
        while (CurrentAsteroidHealthPool < _maxAsteroidHealthPool)
        {
            Vector2 spawnPosition = Position.GetBestCandidate(Samples, _arena.GetBoundary());
            
            SpawnAsteroidAt(spawnPosition, startWithRandomVelocity: true, randomlyMutate: true);
        }

        // Both coroutines restart themselves, so each call here starts one chain that runs until
        // OnDisable.
        StartCoroutine(CleanUpOutOfBoundsAsteroids());
        StartCoroutine(GenerateNewAsteroids());
    }

    /// <summary>
    /// The roll is 0 to 99: above 75 gives large (24 values), 34 to 75 gives medium (42), and 0 to
    /// 33 gives small (34).
    /// </summary>
    private AsteroidType _assignAsteroidType(int dieRoll)
    {
        if (dieRoll > 75)
        {
            return AsteroidType.LARGE;
        }
        else if (dieRoll > 33)
        {
            return AsteroidType.MEDIUM;
        }

        return AsteroidType.SMALL;
    }

    private int _calculateMaxAsteroidHealthPool()
    {
        int amountOfPlayers = Game.instance.GetComponent<PlayerHandler>().Players.Count;
        switch (amountOfPlayers)
        {
            case 2:
                return MaxAsteroidHealthPool2Player;
            case 3:
                return MaxAsteroidHealthPool3Player;
            case 4:
                return MaxAsteroidHealthPool4Player;
            default:
                return 30;
        }
    }

    public void PauseCleanup()
    {
        _asteroidCleanupPaused = true;
    }
    
    public void ResumeCleanup()
    {
        _asteroidCleanupPaused = false;
    }
    
    /// <summary>
    /// Takes a pooled asteroid, parents it under the container and initializes it. A null type
    /// means a weighted random size. The pool total rises by the asteroid's starting health, and
    /// callers get the object so they can push it.
    /// </summary>
    public GameObject SpawnAsteroidAt(Vector2 spawnPosition, AsteroidType asteroidType = null, 
                                      bool startWithRandomVelocity = false, bool randomlyMutate = false, 
                                      bool spawnMediumIce = false, bool spawnSmallIce = false)
    {
        GameObject asteroid = AsteroidPrefab.Spawn();
        asteroid.transform.parent = AsteroidContainer.transform;
        Asteroid asteroidScript = asteroid.GetComponent<Asteroid>();
        
        if (asteroidType == null)
        {
            int dieRoll = UnityEngine.Random.Range(0, 100);
            asteroidType = _assignAsteroidType(dieRoll);
        }
        
        asteroidScript.InitAsteroid(spawnPosition, asteroidType, startWithRandomVelocity, randomlyMutate, spawnMediumIce,
                                    spawnSmallIce);
        CurrentAsteroidHealthPool += asteroidScript.GetStartingHealth();
        return asteroid;
    }

    private IEnumerator CleanUpOutOfBoundsAsteroids()
    {
        // While a storm holds the pause, it checks again every second and sweeps nothing.
        while (_asteroidCleanupPaused)
        {
            yield return _cleanUpOutOfBoundsAsteroidsDuration;
        }
        
        // Finds every active Asteroid in the scene, not just those this system spawned.
        Asteroid[] asteroids = FindObjectsOfType(typeof(Asteroid)) as Asteroid[];


        foreach (Asteroid asteroid in asteroids)
        {
            if (asteroid.transform.position.x < _arena.GetBoundaryWithMargin().Left ||
                asteroid.transform.position.x > _arena.GetBoundaryWithMargin().Right ||
                asteroid.transform.position.y > _arena.GetBoundaryWithMargin().Top ||
                asteroid.transform.position.y < _arena.GetBoundaryWithMargin().Bottom)
            {
                // Takes back the health this asteroid added, so the top-up coroutine can replace
                // it.
                CurrentAsteroidHealthPool -= asteroid.GetStartingHealth();
                asteroid.RecycleChildren();
                asteroid.gameObject.Recycle();
            }
        }
        
        yield return _cleanUpOutOfBoundsAsteroidsDuration;
        StartCoroutine(CleanUpOutOfBoundsAsteroids());
    }

    private IEnumerator GenerateNewAsteroids()
    {
        // Keeps trying new candidates without yielding until the budget is met. When the budget is
        // already full, it only waits the two seconds.
        while (CurrentAsteroidHealthPool < _maxAsteroidHealthPool)
        {
            
            Vector2 bestCandidatePosition = Position.GetBestCandidate(Samples, _arena.GetBoundary());
            Vector2 clampedPosition = new Vector2();

            //Push candidate position to the outside of arena
            if (UnityEngine.Random.value < .5)
            {
                // Moves the candidate to the nearer side edge by its sign and keeps its y.
                // Example: (-30, 12) becomes (Left, 12).
                if (bestCandidatePosition.x <= 0f)
                {
                    clampedPosition.x = _arena.GetBoundaryWithMargin().Left;
                }
                else if (bestCandidatePosition.x > 0f)
                {
                    clampedPosition.x = _arena.GetBoundaryWithMargin().Right;
                }

                clampedPosition.y = bestCandidatePosition.y;
            }
            else
            {
                if (bestCandidatePosition.y <= 0f)
                {
                    clampedPosition.y = _arena.GetBoundaryWithMargin().Bottom;
                }
                else if (bestCandidatePosition.y > 0f)
                {
                    clampedPosition.y = _arena.GetBoundaryWithMargin().Top;
                }

                clampedPosition.x = bestCandidatePosition.x;
            }

            // Skips a point that already lies inside an asteroid collider, so new rocks are not
            // spawned overlapping others.
            bool hasCollider = Physics2D.OverlapPoint(clampedPosition, LayerMask.GetMask("Asteroids"));
            
            if (!hasCollider)
            {
                GameObject asteroid = SpawnAsteroidAt(clampedPosition, startWithRandomVelocity: false, randomlyMutate: true);
                Asteroid asteroidScript = asteroid.GetComponent<Asteroid>();
                // Aims at a second candidate inside the padded boundary, so edge spawns drift into
                // the arena at the type's random initial speed.
                Vector2 targetPosition = Position.GetBestCandidate(Samples, _arena.GetBoundaryWithPadding());
                Vector2 startingForce = (targetPosition - (Vector2) asteroid.transform.position).normalized * asteroidScript.Type.InitialSpeed;
                asteroid.GetComponent<Rigidbody2D>().AddForce(startingForce, ForceMode2D.Impulse);
            }
        }
        
        yield return _generateNewAsteroidsDuration;
        StartCoroutine(GenerateNewAsteroids());
    }

    private void HandleOnEntityDestroyed(EntityDestroyedEvent e)
    {
        // The event covers any entity, so non-asteroids return here before touching the pool.
        Asteroid destroyedAsteroid = e.Entity.GetComponent<Asteroid>();
        if (destroyedAsteroid == null)
        {
            return;
        }
        
        CurrentAsteroidHealthPool -= destroyedAsteroid.GetStartingHealth();
        
        // Large asteroids break into medium pieces within 12 units of the blast. Each is pushed
        // along its offset from the blast, so the push grows with distance, and reflective parents
        // give ice mediums.
        if (destroyedAsteroid.Type == AsteroidType.LARGE)
        {
            bool spawnMediumReflectiveIce = false;
            if (destroyedAsteroid.IsReflective)
            {
                spawnMediumReflectiveIce = true;
            }

            for (int x = 0; x < UnityEngine.Random.Range(1, 4); x++)
            {
                GameObject asteroidMedium = SpawnAsteroidAt(
                    (Vector2) e.ExplodedPosition + UnityEngine.Random.insideUnitCircle * 12, AsteroidType.MEDIUM,
                    startWithRandomVelocity: false, spawnMediumIce: spawnMediumReflectiveIce);
                asteroidMedium.GetComponent<Rigidbody2D>().AddForce(
                    (Vector2) (asteroidMedium.transform.position - e.ExplodedPosition) * UnityEngine.Random.Range(10f, 15f), ForceMode2D.Impulse);
            }
        }

        // Large and medium asteroids also drop small pieces within 5 units, with random velocity
        // and ice when the parent is reflective.
        if (destroyedAsteroid.Type != AsteroidType.SMALL)
        {
            bool spawnSmallReflectiveIce = false;
            if (destroyedAsteroid.IsReflective)
            {
                spawnSmallReflectiveIce = true;
            }

            for (int x = 0; x < UnityEngine.Random.Range(2, 4); x++)
            {
                SpawnAsteroidAt((Vector2) e.ExplodedPosition + UnityEngine.Random.insideUnitCircle * 5, AsteroidType.SMALL,
                                startWithRandomVelocity: true, spawnSmallIce: spawnSmallReflectiveIce);
            }
        }
    }

    private void HandleOnInitPlayersSpawnedEvent(InitPlayersSpawnedEvent e)
    {
        AsteroidSystemStartUp();
    }
}


/// <summary>
/// Fixed size presets compared by reference. The private constructor means SMALL, MEDIUM and LARGE
/// are the only instances. Arguments are folder name, health, mass, angular drag, min and max
/// initial speed, and collider radius.
/// </summary>
public class AsteroidType
{
    public static AsteroidType SMALL = new AsteroidType("Small", 0, 1f, .5f, 20f, 30f, 2f);
    public static AsteroidType MEDIUM = new AsteroidType("Medium", 2, 4, .9f, 30f, 40f, 4f);
    public static AsteroidType LARGE = new AsteroidType("Large", 4, 8f, 1.3f, 50f, 70f, 6f);
    
    private AsteroidType(string resourceFolderName, int health, float mass, float angularDrag, float minInitialSpeed, 
                        float maxInitialSpeed, float colliderRadius)
    {
        ColliderRadius = colliderRadius;
        ResourceFolderName = resourceFolderName;
        Health = health;
        Mass = mass;
        AngularDrag = angularDrag;
        MinInitialSpeed = minInitialSpeed;
        MaxInitialSpeed = maxInitialSpeed;
    }

    /// <summary>
    /// Builds a new list on every read, in small, medium, large order.
    /// </summary>
    public static System.Collections.Generic.List<AsteroidType> ALL_TYPES
    {
        get
        {
            var allTypes = new System.Collections.Generic.List<AsteroidType>();
            allTypes.Add(SMALL);
            allTypes.Add(MEDIUM);
            allTypes.Add(LARGE);
            return allTypes;
        }
    }
    
    public float ColliderRadius { get; set; }
    public string ResourceFolderName { get; set; }
    public int Health { get; set; }
    public float Mass { get; set; }
    public float AngularDrag { get; set; }
    public float MinInitialSpeed { get; set; }
    public float MaxInitialSpeed { get; set; }

    public float InitialSpeed
    {
        get
        {
            // Float Range includes both ends, and each read gives a new value, e.g. 20 to 30 for
            // SMALL.
            return UnityEngine.Random.Range(MinInitialSpeed, MaxInitialSpeed);
        }
    }
}
