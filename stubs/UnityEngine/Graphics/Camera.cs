// Stand-in for Unity (UnityEngine): Camera, orthographic, looking along +z at a 1920x1080 screen.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const float ScreenWidth = 1920f;
        const float ScreenHeight = 1080f;

        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.tag == "MainCamera") return camera;
                return null;
            }
        }

        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public RenderTexture targetTexture { get; set; }

        public float aspect => ScreenWidth / ScreenHeight;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // The camera's rotation is ignored, while Unity applies it; results agree only for an
            // unrotated camera.
            var d = position - transform.position;
            return new Vector3(d.x / (2f * orthographicSize * aspect) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + new Vector3(
            (position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * ScreenWidth, v.y * ScreenHeight, v.z);
        }
    }
}
