// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera shake extension.
// Presentation only: shakes are accepted and do nothing.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        static ProCamera2DShake _instance;

        public static ProCamera2DShake Instance =>
            _instance != null ? _instance : _instance = FindObjectOfType<ProCamera2DShake>();

        public void Shake(float duration, Vector2 strength, int vibrato, float randomness, float initialAngle,
            Vector3 rotation, float smoothness, bool ignoreTimeScale) { }

        public void ShakeUsingPreset(string presetName) { }

        public void StopShaking() { }
    }
}
