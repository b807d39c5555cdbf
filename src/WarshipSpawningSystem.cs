/*
 * Spawns a warship prefab on a repeating timer; the warship crosses the arena from a random edge
 * to the opposite one and is recycled when the crossing ends. A coroutine waits 5 s, schedules one
 * spawn after a further 5 to 29 s, waits 200 s and then restarts itself. Each spawn picks its edge
 * through shared position and rotation fields that are filled just before use.
 */
using System.Collections;
using Braridex;
using UnityEngine;
using DG.Tweening;

public class WarshipSpawningSystem : MonoBehaviour {

    public GameObject WarshipPrefab;
    private Vector3 _spawnPosition = new Vector3(1230f, 1230f, 1230f);
    private Quaternion _startingRotation;
    private WaitForSeconds _initialSpawnDelay = new WaitForSeconds(5);
    private int _moveDuration = 200;
    private WaitForSeconds _nextWarshipSpawnDuration = new WaitForSeconds(200);

    private Vector3 _startingPosition = new Vector3();
    private Vector3 _targetPosition = new Vector3();

    /// <summary>
    /// Reset to 0 on every spawn call.
    /// </summary>
    public int WarshipExplosionKills = 0;

    private void Start()
    {
        StartCoroutine(_spawnLoop(true));
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void DelaySpawnPlayerAt(Player player, float delay)
    {
        this.InvokeLater(delay, () =>
        {
        });
    }

    /// <summary>
    /// Picks a random side and sets the starting rotation, starting position and target position.
    /// </summary>
    private void _setRandomValues()
    {
        float random = Random.value;
        
        if (random < .25f)
        {
            //left
            _startingRotation = Quaternion.Euler(0, 0, 90);
            _startingPosition.x = -250f;
            
            // Random.Range with ints excludes the maximum, so y is a whole number from -60 to 59.
            _startingPosition.y = Random.Range(-60, 60);

            _targetPosition = _startingPosition;
            // Mirroring x puts the target on the opposite side at the same height, a 500-unit
            // crossing.
            _targetPosition.x = _startingPosition.x * -1f;
        }
        else if (random >= .25f && random < .5f)
        {
            //right
            _startingRotation = Quaternion.Euler(0, 0, -90);
            _startingPosition.x = 250f;

            _startingPosition.y = Random.Range(-60, 60);

            _targetPosition = _startingPosition;
            _targetPosition.x = _startingPosition.x * -1f;
        }
        else if (random >= .5f && random < .75f)
        {
            //top
            _startingRotation = Quaternion.Euler(0, 0, 0);
            _startingPosition.x = Random.Range(-35, 35);
            _startingPosition.y = 165f;

            _targetPosition = _startingPosition;
            _targetPosition.y = _startingPosition.y * -1f;
        }
        else
        {
            //bottom
            _startingRotation = Quaternion.Euler(0, 0, 180);
            _startingPosition.x = Random.Range(-35, 35);
            _startingPosition.y = -165f;

            _targetPosition = _startingPosition;
            _targetPosition.y = _startingPosition.y * -1f;
        }
    }

    private IEnumerator _spawnLoop(bool firstRun = false)
    {
        // Because true is passed here on every pass, each spawn gets the random 5 to 29 s extra
        // delay.
        yield return _initialSpawnDelay;
        _spawnWarship(true);
        yield return _nextWarshipSpawnDuration;

        // Spawn calls end up 205 s apart: this 200 s wait plus the restarted coroutine's 5 s wait.
        StartCoroutine(_spawnLoop());
    }

    private void _spawnWarship(bool firstRun = false)
    {
        var random = 0;
        WarshipExplosionKills = 0;

        if (firstRun)
        {
            random = Random.Range(5, 30);
        }

        this.InvokeLater(random, () =>
        {
            GameObject spawnedWarship = Instantiate(WarshipPrefab, _spawnPosition, Quaternion.identity) as GameObject;
            // The values are rolled inside the delayed callback, just before use, so they apply to
            // this warship.
            _setRandomValues();

            spawnedWarship.transform.position = _startingPosition;
            spawnedWarship.transform.rotation = _startingRotation;

            // Moves over 200 s with snapping to whole units, then calls Recycle on the warship.
            spawnedWarship.transform
                .DOMove(_targetPosition, _moveDuration, true)
                .OnComplete(() =>
                {
                    spawnedWarship.Recycle();
                });
        });
        
    }
}
