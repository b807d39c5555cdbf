/*
 * Finds the bot's human target and runs its reactive steering. _findTarget polls every 0.2 seconds
 * for a Player-tagged ship that is not a bot. _updateBotBehaviour then, every 0.2 seconds,
 * triggers random evasion and a boost back into the arena, and refreshes DistanceFromTarget for
 * the attack and move behaviours. _getNearbyObjects scans a circle every 0.4 seconds and asks
 * BotMoveBehaviour to boost away from threats. All steering goes through SetBoost and
 * SetBoostEvade, each of which overwrites the move state, so the last call in a tick wins.
 */
using System.Collections;
using UnityEngine;

public class BotBehaviourManager : MonoBehaviour
{
    /// <summary>
    /// Stays at its default 0 until the first update with a target, so readers see the target as
    /// very close before then.
    /// </summary>
    [HideInInspector] public float DistanceFromTarget;
    [HideInInspector] public GameObject Target;
    [HideInInspector] public ShipBehaviour TargetShipBehaviour;

    private Arena _arena;
    private BotMoveBehaviour _botMoveBehaviour;
    private ShieldBehaviour _shieldBehaviour;
    private ShipBehaviour _shipBehaviour;

    private WaitForSeconds _findTargetWaitTime = new WaitForSeconds(0.2f);
    /// <summary>
    /// Radius, in world units, of the threat scan.
    /// </summary>
    private float _guardRadius = 30.0f;
    private WaitForSeconds _getNearbyObjectsWaitTime = new WaitForSeconds(0.4f);
    private WaitForSeconds _updateBotBehaviourWaitTime = new WaitForSeconds(0.2f);

    private void Start()
    {
        _arena = FindObjectOfType<Arena>();
        _botMoveBehaviour = GetComponent<BotMoveBehaviour>();
        _shipBehaviour = GetComponentInParent<ShipBehaviour>();
        _shieldBehaviour = transform.parent.GetComponentInChildren<ShieldBehaviour>();

        StartCoroutine(_getNearbyObjects());
        StartCoroutine(_findTarget());
        StartCoroutine(_updateBotBehaviour());
    }

    /// <summary>
    /// When this ship's shield is down, requests a boost-evade relative to the target on half of
    /// the ticks.
    /// </summary>
    private void _evadeWhenShieldIsDown()
    {
        if (_shieldBehaviour.ShieldIsDown())
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                _botMoveBehaviour.SetBoostEvade(Target.transform.position);
            }
        }
    }

    /// <summary>
    /// Same coin flip, triggered while the target ship reports being in melee.
    /// </summary>
    private void _evadeWhenPlayerIsInMelee()
    {
        if (TargetShipBehaviour.IsInMelee)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                _botMoveBehaviour.SetBoostEvade(Target.transform.position);
            }
        }
    }

    private IEnumerator _findTarget()
    {
        yield return _findTargetWaitTime;

        // prevents manager from initializing when a target is acquired at LevelTransition 
        if (Target == null)
        {
            var ships = GameObject.FindGameObjectsWithTag("Player");

            foreach (var ship in ships)
            {
                // If several human ships exist, the last one in the array becomes the target.
                if (ship.GetComponent<ShipBehaviour>().IsBot == false)
                {
                    Target = ship;
                    TargetShipBehaviour = ship.GetComponent<ShipBehaviour>();
                }
            }

            // The loop restarts only while no target is set, so once a target is found it is not
            // searched for again here.
            StartCoroutine(_findTarget());
        }
    }

    private void _flyBackInBounds()
    {
        // Boosts toward the target to pull the bot back inside. It runs after the evade checks, so
        // it overrides an evade requested in the same tick.
        if (_outOfBounds())
        {
            _botMoveBehaviour.SetBoost(Target.transform.position);
        }
    }

    private IEnumerator _getNearbyObjects()
    {
        yield return _getNearbyObjectsWaitTime;

        // Each collider in range is checked against every threat kind; a collider matching several
        // kinds sends several requests, and the last one counts.
        var colliders = Physics2D.OverlapCircleAll(transform.position, _guardRadius);

        foreach (var collider in colliders)
        {
            var projectile = collider.GetComponent<ProjectileBase>();
            // Projectiles fired by this ship carry its own PlayerID and are ignored.
            if (projectile && projectile.OwnerID != _shipBehaviour.PlayerID)
            {
                _botMoveBehaviour.SetBoostEvade(collider.transform.position);
            }

            var warshipProjectile = collider.GetComponent<WarshipProjectile>();
            if (warshipProjectile)
            {
                _botMoveBehaviour.SetBoostEvade(collider.transform.position);
            }

            var asteroid = collider.GetComponent<Asteroid>();
            if (asteroid && asteroid.IsExplosive)
            {
                _botMoveBehaviour.SetBoostEvade(collider.transform.position);
            }

            var battleshipBehaviour = collider.GetComponent<BattleshipBehaviour>();
            if (battleshipBehaviour)
            {
                _botMoveBehaviour.SetBoostEvade(collider.transform.position);
            }

            var shield = collider.GetComponent<ShieldBehaviour>();
            var shipBody = collider.GetComponent<ShipBodyBehaviour>();

            // Shields and bodies of other bot ships count as threats; this bot's own ship and human
            // ships are not avoided here.
            if (shield || shipBody)
                if (collider.GetComponentInParent<ShipBehaviour>().IsBot && collider.GetComponentInParent<ShipBehaviour>() != _shipBehaviour)
                {
                    _botMoveBehaviour.SetBoostEvade(collider.transform.position);
                }
        }

        StartCoroutine(_getNearbyObjects());
    }

    private bool _outOfBounds()
    {
        // The padded boundary is fetched for each side, and passing any one side counts as out of
        // bounds.
        if (transform.position.x < _arena.GetBoundaryWithPadding().Left ||
            transform.position.x > _arena.GetBoundaryWithPadding().Right ||
            transform.position.y > _arena.GetBoundaryWithPadding().Top ||
            transform.position.y < _arena.GetBoundaryWithPadding().Bottom)
        {
            return true;
        }

        return false;
    }

    private void _updateDistanceToTarget()
    {
        DistanceFromTarget = Vector2.Distance(Target.transform.position, transform.position);
    }

    private IEnumerator _updateBotBehaviour()
    {
        yield return _updateBotBehaviourWaitTime;

        // The steering steps dereference Target, so without one the tick is skipped but the loop
        // keeps running.
        if (Target == null)
        {
            StartCoroutine(_updateBotBehaviour());
            yield break;
        }

        _evadeWhenPlayerIsInMelee();
        _evadeWhenShieldIsDown();
        _flyBackInBounds();
        _updateDistanceToTarget();

        StartCoroutine(_updateBotBehaviour());
    }
}
