// Stand-in for Unity (UnityEngine): Renderer and its kinds (SpriteRenderer, MeshRenderer,
// ParticleSystemRenderer); values kept, nothing drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material _material;

        [field: SerializeField] public bool enabled { get; set; } = true;

        public Material material
        {
            get => _material ??= new Material();
            set => _material = value;
        }

        /// <summary>
        /// Both calls do nothing, so a set block never comes back; Unity stores and returns it.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
