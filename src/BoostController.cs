/*
 * Drives a ship's boost dash on a Rigidbody2D. Update reads the boost button and move axes for
 * human ships, and SetFireBoost starts a boost from outside with a timed stop. StartBoosting sets
 * IsBoosting and a pending flag; FixedUpdate then consumes that flag to start the _doBoost
 * coroutine. That coroutine removes drag, applies an impulse velocity and then a decaying
 * sustained velocity until IsBoosting clears. _stopBoosting restores drag, damps velocity and
 * stops the effects and vibration, and the pause, critical, fully charged and melee states block
 * both the input step and the physics step.
 */
using System.Collections;
using Rewired;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class BoostController : MonoBehaviour {
    private Vector2 _currentVector;
    private Vector2 _boostVector;
    private Coroutine _doBoostCoroutine;
    private Rewired.Player _playerInput;
    private Rigidbody2D _rigidbody;
    private MissileController _missileController;
    private ShipBehaviour _shipBehaviour;

    private bool _fireBoost;
    private float _initialBoostForce;
    private float _initialLinearDrag;
    private int _shipGhostTrailRendererCount;
    private ShipGhostTrailSystem _shipGhostTrailSystem;
    private Sprite _shipSprite;

    /// <summary>
    /// Sustained speed at the start of each boost. StartBoosting restores it from
    /// _initialBoostForce because _doBoost lowers it in place.
    /// </summary>
    private float _boostForce = 70f;
    private WaitForSeconds _followUpBoostersWaitTime = new WaitForSeconds(0.25f);
    private float _impulseBoostForce = 80f;
    /// <summary>
    /// Scales stick input that is added to the boost direction each frame the button is held, so
    /// held input steers the boost gradually.
    /// </summary>
    private float _inputLimitingFactor = 0.7f;
    private float _minimumBoostForce = 30f;
    private WaitForSeconds _shipGhostTrailRenderersWaitTime = new WaitForSeconds(0.03f);

    public AudioClip BoostImpulseClip;
    public AudioClip BoostSustainedClip;
    public ParticleSystem[] BoostEffects;
    public ParticleSystem[] EngineParticleSystems;

    private void Start() {
        _rigidbody = GetComponent<Rigidbody2D>();
        _shipBehaviour = GetComponent<ShipBehaviour>();
        _missileController = GetComponent<MissileController>();
        _playerInput = _shipBehaviour.PlayerInput;
        _initialLinearDrag = _rigidbody.drag;
        _initialBoostForce = _boostForce;
        _shipGhostTrailSystem = FindObjectOfType<ShipGhostTrailSystem>();
        _shipSprite = Faction.GetShipFactionSprite(_shipBehaviour.FactionScriptableObject, _shipBehaviour.ShipScriptableObject);
        _stopBoostParticleSystems();
    }

    private void Update() {
        if (_preventBoosting()) {
            return;
        }
        if (_shipBehaviour.IsBot) {
            return;
        }
        GetInput();
    }

    private void FixedUpdate() {
        if (_preventBoosting()) {
            return;
        }
        if (!_shipBehaviour.IsBoosting) {
            return;
        }
        ProcessInput();
    }

    private bool _preventBoosting() {
        if (Game.instance.CurrentState == Game.State.Paused) {
            return true;
        }
        if (_shipBehaviour.IsCritical) {
            return true;
        }
        if (_shipBehaviour.IsFullyCharged) {
            return true;
        }
        if (_shipBehaviour.IsInMelee) {
            return true;
        }
        return false;
    }

    private void GetInput() {
        // Release is checked before the axes, so a boost still ends when the stick is centred.
        if (_playerInput.GetButtonUp("Boost")) {
            _stopBoosting();
            return;
        }

        _currentVector.x = _playerInput.GetAxis("Move Horizontal");
        _currentVector.y = _playerInput.GetAxis("Move Vertical");
        // With no move input, pressing boost does nothing, because the boost needs a direction.
        if (_currentVector.magnitude <= 0f) {
            return;
        }

        if (_playerInput.GetButtonDown("Boost")) {
            StartBoosting();
        } else if (_playerInput.GetButton("Boost")) {
            // The sum is normalised in _doBoost, so this only turns the direction: boost (1,0)
            // plus held (0,1) gives (1,0.7), about 35 degrees up.
            _boostVector = _boostVector + (_currentVector * _inputLimitingFactor);
        }
    }

    public void SetFireBoost(Vector2 targetVector) {
        _currentVector = targetVector;
        StartBoosting();
        // Invoked by method name, so renaming _stopBoosting breaks the timed stop without a
        // compile error. The boost lasts a random 0.2 to 3.2 seconds.
        Invoke("_stopBoosting", Random.Range(0.2f, 3.2f));
    }

    private void ProcessInput() {
        if (!_fireBoost) {
            return;
        }

        // Clearing the flag means each StartBoosting starts the coroutine only once.
        Boost();
        _fireBoost = false;
    }

    public void Boost() {
        // Stops a running boost coroutine so two never write velocity at the same time.
        if (_doBoostCoroutine != null) {
            StopCoroutine(_doBoostCoroutine);
        }
        _doBoostCoroutine = StartCoroutine(_doBoost());
    }

    public void StartBoosting() {
        _missileController.CheckMissileReady();
        _shipBehaviour.IsBoosting = true;
        _boostVector = _currentVector;
        _boostForce = _initialBoostForce;
        // The next FixedUpdate picks this up and calls Boost, so velocity changes happen in the
        // fixed physics step.
        _fireBoost = true;
        _playInitialSfx();
        _stopEngineParticleSystems();
        _startBoostParticleSystems();
        _shipGhostTrailRendererCount = 0;
        // Spawns six ghost images of the ship sprite, 0.03 seconds apart.
        StartCoroutine(_spawnShipGhostTrailRenderers());
        _startControllerVibration();
    }

    public void ResetLinearDrag() {
        _rigidbody.drag = _initialLinearDrag;
    }

    private void _playInitialSfx() {
        AudioHandler.PlayClipAt(BoostImpulseClip, transform.position, false, "Sfx", false, 0.3f);
    }

    private void _playSustainedSfx() {
        AudioHandler.PlayClipAt(BoostSustainedClip, transform.position, false, "Sfx", false, 1f);
    }

    private void _startBoostParticleSystems() {
        foreach (var boostEffect in BoostEffects) {
            boostEffect.GetComponent<ParticleSystem>().Play();
        }
    }

    private void _startControllerVibration() {
        if (_playerInput == null) {
            return;
        }
        var joysticks = _playerInput.controllers.Joysticks;
        foreach (var joystick in joysticks) {
            if (!joystick.supportsVibration) {
                continue;
            }
            var motorCount = joystick.vibrationMotorCount;
            if (motorCount > 0) {
                joystick.SetVibration(0, 0.1f);
            }
            if (motorCount > 1) {
                joystick.SetVibration(1, 0.1f);
            }
        }
    }

    private IEnumerator _spawnShipGhostTrailRenderers() {
        while (_shipGhostTrailRendererCount < 6) {
            _shipGhostTrailSystem.SpawnGhostTrailRendererAt(transform, _shipSprite);
            _shipGhostTrailRendererCount++;
            yield return _shipGhostTrailRenderersWaitTime;
        }
    }

    private void _stopBoostParticleSystems() {
        foreach (var boostEffect in BoostEffects) {
            boostEffect.GetComponent<ParticleSystem>().Stop();
        }
    }

    private void _stopControllerVibration() {
        if (_playerInput == null) {
            return;
        }
        var joysticks = _playerInput.controllers.Joysticks;
        foreach (var joystick in joysticks) {
            joystick.StopVibration();
        }
    }

    private void _stopEngineParticleSystems() {
        foreach (var particleSystem in EngineParticleSystems) {
            particleSystem.Stop();
        }
    }

    private void _stopBoosting() {
        _shipBehaviour.IsBoosting = false;
        if (_doBoostCoroutine != null) {
            StopCoroutine(_doBoostCoroutine);
        }
        _rigidbody.drag = _initialLinearDrag;
        // Keeps 60% of the current velocity, so the ship slows at once when the dash ends.
        _rigidbody.velocity *= 0.6f;
        _stopBoostParticleSystems();
        _stopControllerVibration();
    }

    private IEnumerator _doBoost() {
        // Zero drag keeps each velocity set below from decaying between ticks.
        _rigidbody.drag = 0;
        // Opening impulse of speed 80 along the normalised direction. The sustained phase starts
        // 0.25 seconds later.
        _rigidbody.velocity = (_boostVector.normalized * _impulseBoostForce);
        yield return _followUpBoostersWaitTime;
        while (_shipBehaviour.IsBoosting) {
            _playSustainedSfx();
            _rigidbody.velocity = (_boostVector.normalized * _boostForce);
            // Speed steps down by 2 each 0.25-second tick and stops falling once it reaches 30.
            // From 70 it takes 20 ticks, about 5 seconds, to hit that floor.
            if (_boostForce > _minimumBoostForce) {
                _boostForce -= 2f;
            }
            yield return _followUpBoostersWaitTime;
        }
    }
}
