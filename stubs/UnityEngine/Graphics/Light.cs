// Stand-in for Unity (UnityEngine): Light, its settings kept.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [field: SerializeField] public float range { get; set; } = 10f;
        [field: SerializeField] public float intensity { get; set; } = 1f;
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }
}
