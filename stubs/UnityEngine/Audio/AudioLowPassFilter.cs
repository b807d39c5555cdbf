// Stand-in for Unity (UnityEngine): AudioLowPassFilter, its settings kept.
namespace UnityEngine
{
    public sealed class AudioLowPassFilter : Behaviour
    {
        [field: SerializeField] public float cutoffFrequency { get; set; } = 5000f;
        [field: SerializeField] public float lowpassResonanceQ { get; set; } = 1f;
    }
}
