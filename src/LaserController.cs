/*
 * Fires pooled laser projectiles for a human-controlled ship when the Fire button is released,
 * with recoil and a 0.3 s cooldown. Update turns the release into the FireLaser flag, and
 * FixedUpdate uses that flag when _canFire allows. Fire clears both flags, spawns and initialises
 * the projectile, plays one of four clips, pushes the ship backward through MoveController and
 * starts the coroutine that restores _canFire.
 */
using Braridex;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MoveController))]
public class LaserController : MonoBehaviour {
    private MoveController _moveController;
    private Rewired.Player _playerInput;
    private ShipBehaviour _shipBehaviour;
    private bool _canFire = true;
    private WaitForSeconds _resetFiringStateWaitTime = new WaitForSeconds(0.3f);

    public bool FireLaser;
    public GameObject ProjectilePrefab;
    public Transform SpawnPoint;
    public float KickbackForce;
    public AudioClip LaserClip;
    public AudioClip LaserClip2;
    public AudioClip LaserClip3;
    public AudioClip LaserClip4;

    private void Awake() {
        _shipBehaviour = GetComponent<ShipBehaviour>();
        _moveController = GetComponent<MoveController>();
    }

    private void Start() {
        _playerInput = _shipBehaviour.PlayerInput;
        // Creates a pool of 15 projectiles for the prefab, which _spawnLaser later draws from
        // through Spawn.
        ObjectPoolExtensions.CreatePool(ProjectilePrefab, 15);
    }

    private void Update() {
        if (Game.instance.CurrentState == Game.State.Paused) {
            return;
        }
        if (_shipBehaviour.IsBot) {
            return;
        }
        if (_shipBehaviour.IsInvulnerable) {
            return;
        }
        // MissileController also reacts to the release of Fire and fires a missile when the ship
        // is fully charged. Skipping here stops the same release from also firing a laser.
        if (_shipBehaviour.IsFullyCharged) {
            return;
        }
        

        if (_playerInput.GetButtonUp("Fire")) {
            FireLaser = true;
        }
    }

    private void FixedUpdate() {
        if (_shipBehaviour.IsCritical) {
            return;
        }
        if (_shipBehaviour.IsInvulnerable) {
            return;
        }
       
        // FireLaser stays set while _canFire is false, so a release during the cooldown fires as
        // soon as the cooldown ends instead of being lost.
        if (_canFire) {
            if (FireLaser) {
                Fire();
            }
        }
    }

    /// <summary>
    /// OnDisable stops running coroutines, so without this line a ship disabled during the cooldown
    /// would come back unable to fire.
    /// </summary>
    private void OnDisable() {
        // Deactivation kills the reset coroutine, so the firing state is reset here.
        _canFire = true;
    }

    // Function to be called from other scripts to spawn a bullet
    public void Fire() {
        FireLaser = false;
        _canFire = false;
        _spawnLaser();
        _playSfx();
        // transform.rotation * -Vector3.right is the direction opposite the ship's local +x
        // facing, so the recoil impulse of size KickbackForce pushes against the shot.
        _moveController.MoveImpulse((transform.rotation * -Vector3.right) * KickbackForce);
        StopCoroutine(ResetFiringState());
        StartCoroutine(ResetFiringState());
    }

    // Resets firing state after exceeding input cooldown
    private IEnumerator ResetFiringState() {
        yield return _resetFiringStateWaitTime;
        _canFire = true;
    }

    private void _spawnLaser() {
        var projectileGameObject =
            ObjectPoolExtensions.Spawn(ProjectilePrefab, SpawnPoint.position);

        // The projectile flies along the ship's local +x axis, uses the ship's rotation and is
        // marked as a bot projectile when the ship is a bot.
        projectileGameObject.GetComponent<LaserProjectile>()
            .InitProjectile(_shipBehaviour, transform.rotation * Vector3.right, transform.rotation, _shipBehaviour.IsBot);
    }

    private void _playSfx() {
        // Random.value is in [0,1], so each clip has about a quarter chance. Values of exactly
        // 0.25 or 0.5 fail every strict comparison and play LaserClip4.
        var randomNumber = Random.value;

        if (randomNumber < 0.25f) {
            AudioHandler.PlayClipAt(LaserClip, transform.position, volume:0.9f);
        }
        else if (randomNumber > 0.25f && randomNumber < 0.5f) {
            AudioHandler.PlayClipAt(LaserClip2, transform.position, volume: 0.9f);
        }
        else if (randomNumber > 0.5f && randomNumber < 0.75f) {
            AudioHandler.PlayClipAt(LaserClip3, transform.position, volume: 0.9f);
        }
        else {
            AudioHandler.PlayClipAt(LaserClip4, transform.position, volume: 0.9f);
        }
    }
}
