/*
 * Turns the Boost button into a forward melee dash once the ship's missile charge is full. A
 * human's button press in Update, or StartMelee from other code, sets _fireMelee. FixedUpdate
 * passes that request through _preventMelee into ProcessInput. ProcessInput applies the impulse,
 * marks the ship IsInvulnerable and IsInMelee, zeroes drag, drops the shield, uses up the missile
 * charge and schedules _stopMelee after _meleeDuration. _stopMelee undoes all of this, reports
 * MeleeKills in a MeleeKillEvent and clears the count. InterruptMelee ends the dash early and
 * knocks the ship back.
 */
using Braridex;
using Rewired;
using Rewired.ControllerExtensions;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class MeleeController : MonoBehaviour {
    /// <summary>
    /// Impulse size of the dash. InterruptMelee pushes back with 1.5 times this, which is 412.5 at
    /// the default.
    /// </summary>
    private float _meleeForce = 275f;

    private BoostController _boostController;
    private MeleeFireballBehaviour _meleeFireballBehaviour;
    private MissileController _missileController;
    private MoveController _moveController;
    private Rigidbody2D _rigidbody;
    private ShieldBehaviour _shieldBehaviour;
    private ShipBodyBehaviour _shipBodyBehaviour;
    private ShipBehaviour _shipBehaviour;
    private Rewired.Player _playerInput;

    private Vector2 _currentVector;

    private float _meleeDuration = 0.45f;
    /// <summary>
    /// Delay between the end of the melee and the end of invulnerability. InterruptMelee lowers it
    /// to 0.01 for one call, and _stopMelee sets it back to 0.5.
    /// </summary>
    private float _timeUntilVulnerableAgain = 0.5f;
    private bool _fireMelee;
    private float _originalDrag;

    public AudioClip MeleeFireballClip1;
    public AudioClip MeleeFireballClip2;
    public AudioClip MeleeFireballClip3;
    public AudioClip MeleeFireballClip4;
    public AudioClip MeleeFireballClip5;

    public int MeleeKills = 0;

    private void Start() {
        _boostController = GetComponent<BoostController>();
        _missileController = GetComponent<MissileController>();
        _moveController = GetComponent<MoveController>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _shieldBehaviour = GetComponentInChildren<ShieldBehaviour>();
        _shipBodyBehaviour = GetComponentInChildren<ShipBodyBehaviour>();
        _shipBehaviour = GetComponent<ShipBehaviour>();
        _meleeFireballBehaviour = GetComponentInChildren<MeleeFireballBehaviour>();
        _meleeFireballBehaviour
            .SetColor(_shipBehaviour.FactionScriptableObject.Color);

        _playerInput = _shipBehaviour.PlayerInput;
        // Cached so _stopMelee can put back the drag that ProcessInput sets to zero.
        _originalDrag = _rigidbody.drag;
    }

    private void Update() {
        if (_shipBehaviour.IsBot) {
            return;
        }
        if (_preventMelee()) {
            return;
        }
        if (_playerInput.GetButtonDown("Boost")) {
            _fireMelee = true;
        }
    }

    private void FixedUpdate() {
        if (_preventMelee()) {
            return;
        }
        if (!_fireMelee) {
            return;
        }
        ProcessInput();
    }

    // Prevents melee if its not ready
    private bool _preventMelee() {
        if (Game.instance.CurrentState == Game.State.Paused) {
            return true;
        }
        if (_shipBehaviour.IsInvulnerable) {
            return true;
        }
        if (_shipBehaviour.IsInMelee) {
            return true;
        }
        if (_shipBehaviour.IsCritical) {
            return true;
        }
        // A melee is only allowed on a fully charged missile, and ProcessInput uses that charge
        // up.
        if (!_shipBehaviour.IsFullyCharged) {
            return true;
        }
        return false;
    }

    private void ProcessInput() {
        _fireMelee = false;
        Melee();
        _shipBehaviour.IsInvulnerable = true;
        _shipBehaviour.IsInMelee = true;
        // Zero drag lets the forward impulse carry the ship freely for the whole melee.
        _rigidbody.drag = 0;
        _shieldBehaviour.DisableShield();
        _shipBodyBehaviour.SetTriggerDuringMelee();
        _playSfx();
        _startControllerVibration();
        _meleeFireballBehaviour.Play();

        // Invoke and CancelInvoke find _stopMelee by its name string, so renaming the method would
        // silently stop the melee from ending.
        Invoke("_stopMelee", _meleeDuration);

        // Clearing the charge flags and stopping charge effects and loops means a missile cannot
        // also be fired from the charge used up by this melee.
        _shipBehaviour.IsMissileCharging= false;
        _shipBehaviour.IsFullyCharged = false;
        _missileController.StopChargingSystems();                
        _missileController.StopAllLoopingSFX();
    }

    public void StartMelee() {
        _fireMelee = true;
    }

    // Moves the player ship forward at a great speed
    public void Melee() {
        _rigidbody.AddForce(transform.rotation * Vector3.right * _meleeForce, ForceMode2D.Impulse);
    }

    // Cancels Melee animation and resets back to normal
    public void InterruptMelee() {
        // Set before calling _stopMelee, which reads this value when it schedules vulnerability,
        // so an interrupted melee is vulnerable after 0.01 s instead of 0.5 s.
        _timeUntilVulnerableAgain = 0.01f;
        // Cancelling the pending invoke stops _stopMelee from running a second time once the
        // original 0.45 s is up.
        CancelInvoke("_stopMelee");
        _stopMelee();
        _rigidbody.AddForce(-(transform.rotation * Vector3.right) * _meleeForce * 1.5f, ForceMode2D.Impulse);
    }

    private void _stopMelee() {
        // The delay is read now, before the reset to 0.5 below, so the value set by InterruptMelee
        // still applies to this call.
        this.InvokeLater(_timeUntilVulnerableAgain, ()=> {
            _shipBehaviour.IsInvulnerable = false;
        });
        _timeUntilVulnerableAgain = 0.5f;
        _shipBehaviour.IsInMelee= false;
        _rigidbody.drag = _originalDrag;
        // The shield comes back only if its Health is exactly 1. A shield broken during the melee
        // stays down and is left to its own recharge.
        if (_shieldBehaviour.Health == 1) {
            _shieldBehaviour.EnableShield();
        }
        _shieldBehaviour.SetShieldColor(_shieldBehaviour.ShieldOriginalColor);
        _shipBodyBehaviour.UnsetTriggerDuringMelee();
        _moveController.ResetMoveForce();
        _boostController.ResetLinearDrag();
        _meleeFireballBehaviour.Stop();
        // The event is sent even when MeleeKills is 0, and the count is then cleared for the next
        // melee.
        Events.instance.Emit(new MeleeKillEvent(MeleeKills, _shipBehaviour.PlayerID));
        MeleeKills = 0;
    }

    private void _playSfx() {
        // Five clips with roughly a 20% chance each. Exact boundary values such as 0.2 or 0.4 fail
        // every strict test and play MeleeFireballClip5.
        var randomNumber = Random.value;

        if (randomNumber < 0.2f) {
            AudioHandler
                .PlayClipAt(MeleeFireballClip1, transform.position, true);
        }
        else if (randomNumber > 0.2f && randomNumber < 0.4f) {
            AudioHandler
                .PlayClipAt(MeleeFireballClip2, transform.position, true);
        } else if (randomNumber > 0.4f && randomNumber < 0.6f) {
            AudioHandler
                .PlayClipAt(MeleeFireballClip3, transform.position, true);
        } else if (randomNumber > 0.6f && randomNumber < 0.8f) {
            AudioHandler
                .PlayClipAt(MeleeFireballClip4, transform.position, true);
        }
        else {
            AudioHandler
                .PlayClipAt(MeleeFireballClip5, transform.position, true);
        }
    }

    private void _startControllerVibration() {
        if (_playerInput == null) return;
        foreach (var joystick in _playerInput.controllers.Joysticks) {
            if (!joystick.supportsVibration) continue;
            // Every joystick that supports rumble vibrates at 0.2 on both motors for the length of
            // the melee.
            joystick.SetVibration(0.2f, 0.2f, _meleeDuration, _meleeDuration);
        }
    }
}
