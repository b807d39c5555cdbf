/*
 * Applies continuous thrust from a 2D input vector and switches engine particles and engine sound
 * on and off. For humans, Update reads the vector from the player's axes. For other ships it is
 * set through SetInputVector. Boosting stops both reading and applying it. Other components can
 * raise MoveForce, for example when a missile charge completes, and ResetMoveForce returns it to
 * the value captured in Start. MoveImpulse applies one-off kicks such as recoil.
 */
using Braridex;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class MoveController : MonoBehaviour {
    private Vector2 _inputVector;
    private Rewired.Player _playerInput;
    private Rigidbody2D _rigidbody;
    private ShipBehaviour _shipBehaviour;
    private AudioSource _engineAudioSource;
    private float _initialMoveForce;

    public float MaxSpeed;
    public float MoveForce;
    public ParticleSystem[] EngineParticleSystems;
    public Vector2 MoveVector { get { return _inputVector * MoveForce; } }

    private void Start() {
        _rigidbody = GetComponent<Rigidbody2D>();
        _shipBehaviour = GetComponent<ShipBehaviour>();
        _playerInput = _shipBehaviour.PlayerInput;
        // Captured in Start, so the Inspector value of MoveForce becomes the baseline that
        // ResetMoveForce restores.
        _initialMoveForce = MoveForce;
        _engineAudioSource = transform.Find("Sounds/EngineAudioSource").GetComponent<AudioSource>();
    }

    private void Update() {
        if (Game.instance.CurrentState == Game.State.Paused) {
            return;
        }
        if (_shipBehaviour.IsBoosting) {
            return;
        }
        if (_shipBehaviour.IsBot) {
            return;
        }
        GetInput();
    }

    private void FixedUpdate() {
        if (_shipBehaviour.IsBoosting) {
            return;
        }
        ProcessInput();
        ProcessSfx();
    }

    private void GetInput() {
        if (_shipBehaviour.IsBoosting) {
            return;
        }
        _inputVector.x = _playerInput.GetAxis("Move Horizontal");
        _inputVector.y = _playerInput.GetAxis("Move Vertical");
    }

    public void SetInputVector(Vector3 moveVector) {
        // The Vector3 is stored as a Vector2, so its z part is dropped.
        _inputVector = moveVector;
    }

    // Moves the ship while the player is moving the joystick - used only for movement
    private void ProcessInput() {
        // Thrust is added only while speed is at or below MaxSpeed. For example, with MaxSpeed 10,
        // a ship at 10.5 gets no force and its engine particles stop, although the engine sound
        // keeps following input.
        if (_inputVector.magnitude > 0 && _rigidbody.velocity.magnitude <= MaxSpeed) {
            Move(_inputVector * MoveForce);
            foreach(var particle in EngineParticleSystems) {
                particle.Play();
            }
        } else {
            foreach (var particle in EngineParticleSystems) {
                particle.Stop();
            }
        }
    }

    private void ProcessSfx() {
        // The engine sound follows input alone, not whether thrust was actually applied.
        if (_inputVector.magnitude > 0 && !_engineAudioSource.isPlaying) {
            _engineAudioSource.Play();
        }
        else if (_inputVector.magnitude == 0 && _engineAudioSource.isPlaying) {
            _engineAudioSource.Stop();
        }
    }

    // Moves the playership with specified direction and multiplier of MoveForce
    public void Move(Vector2 newVector) {
        _rigidbody.AddForce(newVector);
    }

    // Impulse with a specified direction.
    public void MoveImpulse(Vector2 newVector) {
        _rigidbody.AddForce(newVector, ForceMode2D.Impulse);
    }

    public void ResetMoveForce() {
        MoveForce = _initialMoveForce;
    }
}
