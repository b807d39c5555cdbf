/*
 * Runs recurring asteroid storms once players are in the arena. The player-spawn event schedules
 * the first storm after a random delay. Each storm picks a side, fades in that side's warning bar
 * and spawns a line of asteroids starting far out on it. Three seconds later one impulse pushes
 * the whole group, with sound, screen shake and all bars fading out. Out-of-bounds cleanup in
 * AsteroidSystem is paused for the storm's 12 seconds, and each storm schedules the next one 40 to
 * 79 seconds after it ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Braridex;
using UnityEngine;
using UnityEngine.UI;

public class AsteroidStormSystem : MonoBehaviour
{
    public AsteroidSystem AsteroidSystem;
    public AudioClip StormWarningClip;
    public AudioClip StormImpactClip;
    public Image FlashingBarTopImage;
    public Image FlashingBarRightImage;
    public Image FlashingBarBottomImage;
    public Image FlashingBarLeftImage;
    
    /// <summary>
    /// How long out-of-bounds cleanup stays paused after a storm starts. The next storm's countdown
    /// also begins only after this wait.
    /// </summary>
    private WaitForSeconds _asteroidStormDuration = new WaitForSeconds(12f);
    /// <summary>
    /// Filled by the spawn coroutine and emptied by _applyForceToStorm, so it only holds the
    /// asteroids of the current storm.
    /// </summary>
    private List<GameObject> _asteroidsInStorm = new List<GameObject>();
    private WaitForSeconds _asteroidStormScreenShakeDuration = new WaitForSeconds(3.2f);
    private WaitForSeconds _asteroidStormGroupSpawnWaitTime = new WaitForSeconds(.4f);
    /// <summary>
    /// Kept as a field rather than a loop local because the spawn coroutine uses it across its
    /// yields.
    /// </summary>
    private int _spawnCount;
    /// <summary>
    /// Reused for every spawn; only x and y are written, and SpawnAsteroidAt takes it as a Vector2.
    /// </summary>
    private Vector3 _spawnPosition;

    private void OnEnable()
    {
        Events.instance.AddListener<InitPlayersSpawnedEvent>(HandleOnInitPlayersSpawnedEvent);
        _spawnPosition = new Vector3();
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<InitPlayersSpawnedEvent>(HandleOnInitPlayersSpawnedEvent);
        // Stops the storm chain, the spawn loop and the shake loop, since all of them run as
        // coroutines on this component.
        StopAllCoroutines();
    }

    private void _startConjureAsteroidStorm()
    {
        StartCoroutine(ConjureAsteroidStorm());
    }

    private IEnumerator AsteroidStormScreenShake()
    {
        // Two long rumbles 3.2 seconds apart, each paired with a controller vibration.
        for (int x = 0; x < 2; x++)
        {
            ScreenShakeHandler.Shake(ScreenShakeHandler.Preset.LongRumble);
            RewiredVibrationService.Vibrate(.1f, 2f);
            yield return _asteroidStormScreenShakeDuration;
        }
    }

    private IEnumerator _spawnAsteroids(int xOffsetDirection, int yOffsetDirection, int xStart, int yStart, int 
                                            xDistanceBetweenAsteroids, int yDistanceBetweenAsteroids)
    {
        // The integer Range excludes its maximum, so a storm has 35 to 59 asteroids.
        int numAsteroidsInStorm = Random.Range(35, 60);
        
        for (_spawnCount = 0; _spawnCount < numAsteroidsInStorm; _spawnCount++)
        {
            // Each asteroid sits one more step from the start. Example: from the right with a step
            // of 7, asteroid 10 lies 70 past xStart.
            int xOffset = xOffsetDirection * (_spawnCount * xDistanceBetweenAsteroids);
            int yOffset = yOffsetDirection * (_spawnCount * yDistanceBetweenAsteroids);

            // Adds 3 to 10 units of jitter on each axis so the line is not perfectly regular.
            _spawnPosition.x = xStart + xOffset + Random.Range(3f, 10f);
            _spawnPosition.y = yStart + yOffset + Random.Range(3f, 10f);

            GameObject asteroid = AsteroidSystem.SpawnAsteroidAt(_spawnPosition);
            _asteroidsInStorm.Add(asteroid);

            // Pauses 0.4s after every tenth asteroid. With 59 asteroids that makes at most five
            // pauses (2s), which is less than the 3-second delay before the push.
            if ((_spawnCount + 1) % 10 == 0)
            {
                yield return _asteroidStormGroupSpawnWaitTime;
            }
        }
    }

    private IEnumerator ConjureAsteroidStorm()
    {
        int xDistanceBetweenAsteroids = Random.Range(5, 10);
        int yDistanceBetweenAsteroids = Random.Range(5, 10);
        
        int xStart = Random.Range(-130, 105);
        int yStart = Random.Range(-35, -75);
        
        int xOffsetDirection = 1;
        int yOffsetDirection = 1;
        float dieRoll = Random.value;

        // Paused before anything spawns, so the cleanup sweep does not recycle storm asteroids
        // while they start far out at ±220 or ±135.
        AsteroidSystem.PauseCleanup();

        // Random.value splits into four equal quarters, one per side. The side's axis gets a fixed
        // start, the other axis gets a sideways drift of -15 to 14 per asteroid.
        if (dieRoll < .25f)
        {
            // From Left
            xStart = -220;
            // With a start of -220 and this negative direction, the line keeps extending further
            // to the left.
            xOffsetDirection = -1;
            yDistanceBetweenAsteroids = Random.Range(-15, 15);
            FlashingBarLeftImage.DOFade(1, .2f).SetEase(Ease.InExpo);
        }
        else if (dieRoll >= .25f && dieRoll < .5f)
        {
            // From Right
            xStart = 220;
            yDistanceBetweenAsteroids = Random.Range(-15, 15);
            FlashingBarRightImage.DOFade(1, .2f).SetEase(Ease.InExpo);
        }
        else if (dieRoll >= .5f && dieRoll < .75f)
        {
            // From Above
            yStart = 135;
            xDistanceBetweenAsteroids = Random.Range(-15, 15);
            FlashingBarTopImage.DOFade(1, .2f).SetEase(Ease.InExpo);
        }
        else
        {
            // From Below
            yStart = -135;
            yOffsetDirection = -1;
            xDistanceBetweenAsteroids = Random.Range(-15, 15);
            FlashingBarBottomImage.DOFade(1, .2f).SetEase(Ease.InExpo);
        }
        
        // Runs as its own coroutine so the timed push and the storm duration count from the same
        // moment as spawning.
        StartCoroutine(_spawnAsteroids(xOffsetDirection, yOffsetDirection, xStart, yStart, xDistanceBetweenAsteroids, 
                                       yDistanceBetweenAsteroids));

        // The 3-second delay lets the spawn loop finish before the whole group is pushed.
        this.InvokeLater(3f, () => { _applyForceToStorm(); });

        yield return _asteroidStormDuration;
        AsteroidSystem.ResumeCleanup();

        // Integer range gives 40 to 79 seconds between the end of one storm and the start of the
        // next.
        int nextAsteroidStormIn = Random.Range(40, 80);
        yield return new WaitForSeconds(nextAsteroidStormIn);

        // Starts a new storm coroutine rather than looping, so each storm is a fresh run with new
        // random values.
        StartCoroutine(ConjureAsteroidStorm());
    }

    private void _applyForceToStorm()
    {
        // The first and last spawned asteroids mark the two ends of the line.
        GameObject firstAsteroid = _asteroidsInStorm.First();
        GameObject lastAsteroid = _asteroidsInStorm.Last();

        // Points from the last asteroid to the first. The impact sound plays at the first one.
        Vector2 stormVector = (Vector2) firstAsteroid.transform.position - (Vector2) lastAsteroid.transform.position;
        
        AudioHandler.PlayClipAt(StormImpactClip, (Vector2) firstAsteroid.transform.position, true, "Sfx", false, 1f);
        StartCoroutine(AsteroidStormScreenShake());
        
        // All four bars are faded out, so this code does not need to know which side flashed.
        FlashingBarTopImage.DOFade(0, 2).SetEase(Ease.InExpo);
        FlashingBarRightImage.DOFade(0, 2).SetEase(Ease.InExpo);
        FlashingBarBottomImage.DOFade(0, 2).SetEase(Ease.InExpo);
        FlashingBarLeftImage.DOFade(0, 2).SetEase(Ease.InExpo);
        
        foreach (GameObject asteroid in _asteroidsInStorm)
        {
            // Impulse strength by size: small 150, medium 500, anything else 800.
            int strength = 800;
            Asteroid asteroidBehaviour = asteroid.GetComponent<Asteroid>();
            if (asteroidBehaviour.Type == AsteroidType.SMALL)
            {
                strength = 150;
            }
            else if (asteroidBehaviour.Type == AsteroidType.MEDIUM)
            {
                strength = 500;
            }
            
            // Each asteroid's direction is stormVector minus its own position, normalized, so only
            // the strength differs between sizes.
            Vector2 finalForce = (stormVector - (Vector2) asteroid.transform.position).normalized * strength;
            
            asteroid.GetComponent<Rigidbody2D>().AddForce(finalForce, ForceMode2D.Impulse);
        }
        
        // Emptied so the next storm's push only sees its own asteroids.
        _asteroidsInStorm.Clear();
    }
    
    private void HandleOnInitPlayersSpawnedEvent(InitPlayersSpawnedEvent e)
    {
        // Integer range gives a first storm 15 to 49 seconds after players spawn.
        int delay = Random.Range(15, 50);
        
        this.InvokeLater(delay, () => { _startConjureAsteroidStorm(); });
    }

}
