// Stand-in for Unity (UnityEngine): AudioClip, a silent clip with a length. The host makes one with
// Unity's AudioClip.Create(name, lengthSamples, channels, frequency, stream): length = lengthSamples / frequency.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }
}
