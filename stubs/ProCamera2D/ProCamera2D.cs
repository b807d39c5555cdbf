// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera rig. Each LateUpdate it
// frames the ProCamera2DNumericBoundaries rectangle (when one exists) on Camera.main: the camera
// goes to the rectangle's centre with the orthographic size that shows all of it at the camera's
// aspect. Camera targets are accepted; they do not move the camera.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D _instance;
        ProCamera2DNumericBoundaries _boundaries;

        public static ProCamera2D Instance => _instance != null ? _instance : _instance = FindObjectOfType<ProCamera2D>();

        public void AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f,
            float duration = 0f, Vector2 targetOffset = default) { }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f) { }

        void LateUpdate()
        {
            if (_boundaries == null) _boundaries = FindObjectOfType<ProCamera2DNumericBoundaries>();
            var camera = Camera.main;
            if (_boundaries == null || camera == null) return;
            float width = _boundaries.RightBoundary - _boundaries.LeftBoundary;
            float height = _boundaries.TopBoundary - _boundaries.BottomBoundary;
            camera.transform.position = new Vector3(_boundaries.LeftBoundary + width / 2f,
                _boundaries.BottomBoundary + height / 2f, camera.transform.position.z);
            camera.orthographicSize = Math.Max(height / 2f, width / 2f / camera.aspect);
        }
    }
}
