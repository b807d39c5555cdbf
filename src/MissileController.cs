/*
 * Charges a missile while Fire is held and fires it when Fire is released. While the button is
 * held and PreventMissileCharging allows it, StartCharging starts a 1.25 s hold coroutine and
 * schedules the charge effects and a white flashing of the ship for 0.25 s later. If the hold
 * completes, the ship becomes IsFullyCharged, gets MissileReadyMoveForce, shows the charged
 * particles and outline material, and starts looping audio. Release calls CheckMissileReady, which
 * stops the charge and, if the ship was fully charged, sets _canFireMissile so the next
 * FixedUpdate fires, recoils and restores the move force. The IsMissileCharging and IsFullyCharged
 * flags on ShipBehaviour are also read by LaserController and cleared by MeleeController.
 */
using Braridex;
using Rewired;
using System.Collections;
using UnityEngine;

public class MissileController : MonoBehaviour {
    private ShipBehaviour _shipBehaviour;
    private MoveController _moveController;
    private ShipSpriteBehaviour _shipSpriteBehaviour;
    private IEnumerator _flashPhaseOneCoroutine;
    private IEnumerator _flashPhaseTwoCoroutine;
    /// <summary>
    /// The exact enumerator is kept so CheckMissileReady can stop this hold instead of some other
    /// coroutine.
    /// </summary>
    private IEnumerator _whenButtonHeldCoroutine;
    private Rewired.Player _playerInput;
    private bool _canFireMissile;
    private ParticleSystem _chargingParticleSystem;
    private ParticleSystem _chargedParticleSystem;
    private AudioSource _holdImpulseAudioSource;
    private AudioSource _loopChargeAudioSource;

    private WaitForSeconds _flashShipWaitTime = new WaitForSeconds(0.05f);
    private WaitForSeconds _holdWaitTime = new WaitForSeconds(1.25f);

    public GameObject ProjectilePrefab;
    public Transform SpawnPoint;
    public float KickbackForce;
    // The move force when a missile has been charged
    public float MissileReadyMoveForce = 20f;
    public AudioClip MissileClip;
    public AudioClip MissileChargePowerupClip1;
    public AudioClip MissileChargePowerupClip2;
    public AudioClip MissileHoldImpulseClip;
    public AudioClip MissileChargeLoopClip;


    public void FireMissile() {
        var projectileGameObject =
            ObjectPoolExtensions.Spawn(ProjectilePrefab, SpawnPoint.position);

        projectileGameObject.GetComponent<MissileProjectile>()
            .InitProjectile(_shipBehaviour, transform.rotation * Vector3.right, transform.rotation, _shipBehaviour.IsBot);
    }

    private void Awake() {
        _moveController = GetComponent<MoveController>();
        _shipSpriteBehaviour = GetComponentInChildren<ShipSpriteBehaviour>();
    }

    private void Start() {
        _shipBehaviour = GetComponent<ShipBehaviour>();
        _playerInput = GetComponent<ShipBehaviour>().PlayerInput;
        // Creates a pool of 10 missiles that FireMissile spawns from.
        ObjectPoolExtensions.CreatePool(ProjectilePrefab, 10);
        // Both effect children are found by path under the ship, so renaming or moving them in the
        // prefab breaks Start.
        _chargingParticleSystem = transform.Find("Effects/MissileChargingParticle")
            .GetComponent<ParticleSystem>();

        _chargingParticleSystem.startColor = _shipBehaviour.FactionScriptableObject.Color;
        _chargingParticleSystem.Stop();

        _chargedParticleSystem = transform.Find("Effects/MissileChargedParticle")
            .GetComponent<ParticleSystem>();

        _chargedParticleSystem.startColor = _shipBehaviour.FactionScriptableObject.Color;
        _chargedParticleSystem.Stop();
    }

    private void Update() {
        if (_shipBehaviour.IsBot) {
            return;
        }
        // GetButton is true on every frame the button is held. StartCharging sets
        // IsMissileCharging, which makes PreventMissileCharging refuse further starts until the
        // button is released.
        if (_playerInput.GetButton("Fire")) {
            if (!PreventMissileCharging()) {
                StartCharging();
            }
        }
        // A release before 1.25 s stops the hold coroutine before it sets IsFullyCharged, so no
        // missile fires and the release is left to LaserController.
        if (_playerInput.GetButtonUp("Fire")) {
            CheckMissileReady();
        }
    }

    // Sets flag to fire a missile, checks if a missile can be fired
    private void FixedUpdate() {
        // While the ship is critical, a ready missile is held back because _canFireMissile stays
        // set. It fires on the first physics step after the ship stops being critical.
        if (_shipBehaviour.IsCritical) {
            return;
        }
        ProcessInput();
    }

    // To aid in editting gameobject prefab transforms
    private void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(SpawnPoint.position, 1f);
    }

    public void StopChargingSystems() {
        _chargingParticleSystem.Stop();
        _chargedParticleSystem.Stop();
        // Both pending invokes are named by string and must match the method names.
        CancelInvoke("_playSystems");
        CancelInvoke("_startPhaseOneFlash");
        if (_flashPhaseOneCoroutine != null) {
            StopCoroutine(_flashPhaseOneCoroutine);
        }
        
        if (_flashPhaseTwoCoroutine != null) {
            StopCoroutine(_flashPhaseTwoCoroutine);
        }
        // After the flash coroutines stop, the default material is restored 0.1 s later.
        this.InvokeLater(0.1f, ()=> {
            _shipSpriteBehaviour.SetMaterialDefault();
        });
    }

    // Fires a charged missile if one is ready
    private void ProcessInput() {
        if (!_canFireMissile) {
            return;
        }
        FireMissile();
        _moveController.MoveImpulse((transform.rotation * -Vector3.right) * KickbackForce);
        // Undoes the MissileReadyMoveForce set when the charge completed.
        _moveController.ResetMoveForce();
        _canFireMissile = false;
        // Clearing IsFullyCharged lets the laser fire again and lets a new charge start.
        _shipBehaviour.IsFullyCharged = false;
        StopAllLoopingSFX();
        AudioHandler.PlayClipAt(MissileClip, transform.position);
    }

    private IEnumerator WhenButtonHeldLongEnough() {
        yield return _holdWaitTime;
        _shipBehaviour.IsFullyCharged = true;
        _moveController.MoveForce = MissileReadyMoveForce;
        _chargingParticleSystem.Stop();
        _chargedParticleSystem.Play();

        _flashPhaseTwoCoroutine = FlashShipBodyPhaseTwo();
        StartCoroutine(_flashPhaseTwoCoroutine);

        _holdImpulseAudioSource = AudioHandler.PlayClipAt(MissileHoldImpulseClip, transform.position);
        // The returned source is stored so StopAllLoopingSFX can stop it when the missile fires,
        // when the charge is cancelled or during a melee.
        _loopChargeAudioSource = AudioHandler.PlayClipAt(MissileChargeLoopClip, transform.position, false, "Sfx", true);
    }

    private IEnumerator FlashShipBodyPhaseOne() {
        // Alternates white and default materials every 0.05 s, a 0.1 s cycle, until the charge
        // completes or StopChargingSystems stops the coroutine.
        while (!_shipBehaviour.IsFullyCharged) {
            _shipSpriteBehaviour.SetMaterialWhiteOpaque();
            yield return _flashShipWaitTime;
            _shipSpriteBehaviour.SetMaterialDefault();
            yield return _flashShipWaitTime;
        }
    }

    private IEnumerator FlashShipBodyPhaseTwo() {
        _shipSpriteBehaviour.SetMaterialDefault();
        yield return _flashShipWaitTime;
        _shipSpriteBehaviour.SetMaterialSpriteOutline();
    }


    private void _playSystems() {
        _playChargingParticleSystems();
        _playMissileChargePowerupClip();
    }

    private void _playChargingParticleSystems() {
        _chargingParticleSystem.Play();
    }

    private void _playMissileChargePowerupClip() {
        var randomNumber = Random.value;

        // Picks MissileChargePowerupClip1 about 53% of the time and MissileChargePowerupClip2
        // otherwise.
        if (randomNumber <= .53f) {
            AudioHandler.PlayClipAt(MissileChargePowerupClip1, transform.position);
        } else {
            AudioHandler.PlayClipAt(MissileChargePowerupClip2, transform.position);
        }
        
    }

    private void _startPhaseOneFlash() {
        _flashPhaseOneCoroutine = FlashShipBodyPhaseOne();
        StartCoroutine(_flashPhaseOneCoroutine);
    }

    public void CheckMissileReady() {
        if (_whenButtonHeldCoroutine != null) {
            StopCoroutine(_whenButtonHeldCoroutine);
        }
        _shipBehaviour.IsMissileCharging = false;
        StopChargingSystems();
        // Only sets the flag. The missile itself is fired by ProcessInput on the next FixedUpdate.
        if (_shipBehaviour.IsFullyCharged) {
            _canFireMissile = true;
        }
    }

    public bool PreventMissileCharging() {
        if (_shipBehaviour.IsMissileCharging) {
            return true;
        }
        if (_shipBehaviour.IsCritical) {
            return true;
        }
        if (_shipBehaviour.IsFullyCharged) {
            return true;
        }
        if (_shipBehaviour.IsMissileCharging) {
            return true;
        }
        if (_shipBehaviour.IsBoosting) {
            return true;
        }
        if (_shipBehaviour.IsInvulnerable) {
            return true;
        }
        if (Game.instance.CurrentState == Game.State.Paused) {
            return true;
        }
        return false;
    }

    public void StartCharging() {
        _whenButtonHeldCoroutine = WhenButtonHeldLongEnough();
        StartCoroutine(_whenButtonHeldCoroutine);
        _shipBehaviour.IsMissileCharging = true;
        // Effects, powerup sound and flashing start 0.25 s into the hold, and a shorter tap cancels them.
        Invoke("_playSystems", 0.25f);
        Invoke("_startPhaseOneFlash", 0.25f);
    }

    public void StopAllLoopingSFX() {
        // A Unity object converts to false when it is null or destroyed, so a source that was
        // never created or already cleaned up is skipped.
        if (_loopChargeAudioSource) {
            _loopChargeAudioSource.Stop();
        }
        if (_holdImpulseAudioSource) {
            _holdImpulseAudioSource.Stop();
        }
    }
}
