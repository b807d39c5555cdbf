// Stand-in for Rewired (Rewired): ControllerType, Joystick and Mouse. Vibration calls are accepted
// and do nothing. Mouse.GetLastTimeActive is the last Rewired time (ReInput.time.unscaledTime) at
// which UnityEngine.Input saw the mouse move or a mouse button go down.
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Joystick
    {
        public bool supportsVibration => true;

        public int vibrationMotorCount => 2;

        public void SetVibration(int motorIndex, float motorLevel) { }

        public void SetVibration(float leftMotorValue, float rightMotorValue, float leftMotorDuration,
            float rightMotorDuration) { }

        public void StopVibration() { }
    }

    public class Mouse
    {
        float _lastActive;
        Vector3 _lastPosition;

        public float GetLastTimeActive() => _lastActive;

        internal void Track(float now)
        {
            if (Input.mousePosition != _lastPosition || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)
                || Input.GetMouseButtonDown(2))
                _lastActive = now;
            _lastPosition = Input.mousePosition;
        }
    }
}

namespace Rewired.ControllerExtensions
{
    // Only here so that `using Rewired.ControllerExtensions;` compiles; the game names no type from it.
    internal static class NamespaceAnchor { }
}
