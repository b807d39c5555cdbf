/*
 * Rotates the ship about the z axis to aim. Player 0 turns toward the mouse cursor directly each
 * frame. Other players read two aim axes into a vector and run an AimCommand on the game object
 * once that vector passes the deadzone. Bots have the component disabled at start, and nothing
 * runs while the game is paused.
 */
using Rewired;
using UnityEngine;

public class AimController : MonoBehaviour {
    private Rewired.Player _playerInput;
    private Command _command;
    private Vector2 _inputVector;
    private ShipBehaviour _shipBehaviour;

    public float AimAngle {
        // Angle in degrees of the last stick vector, measured from +x, so (0,1) gives 90. It stays
        // 0 for player 0, whose vector is never written.
        get { return Mathf.Atan2(_inputVector.y, _inputVector.x) * Mathf.Rad2Deg; }
    }

    public float InputMagnitudeDeadzone;

    private void Start() {
        _shipBehaviour = GetComponent<ShipBehaviour>();
        _playerInput = _shipBehaviour.PlayerInput;
        _command = new AimCommand();
        if (_shipBehaviour.IsBot) {
            enabled = false;
        }
    }

    private void Update() {
        if (Game.instance.CurrentState == Game.State.Paused) {
            return;
        }
        GetInput();
        ProcessInput();
    }

    public void Aim(float newAimAngle) {
        transform.rotation = Quaternion.AngleAxis(newAimAngle, Vector3.forward);
    }

    private void GetInput() {
        // Player 0 uses the mouse: the ship turns toward the cursor in screen space and the stick
        // vector stays zero, so ProcessInput does not fire for it while the deadzone is
        // non-negative.
        if (_playerInput.id == 0) {
            var dir = Input.mousePosition -
                Camera.main.WorldToScreenPoint(transform.position);
            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            return;
        }

        _inputVector.x = _playerInput.GetAxis("Aim Horizontal");
        _inputVector.y = _playerInput.GetAxis("Aim Vertical");
    }

    private void ProcessInput() {
        if (_inputVector.magnitude > InputMagnitudeDeadzone) {
            _command.Execute(gameObject);
        }
    }
}
