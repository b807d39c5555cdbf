// Stand-in for Unity (UnityEngine): AudioSource, silent; playing lasts its clip's length in unscaled
// simulated time (forever when looping).
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float _startTime;
        bool _playing;

        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool mute { get; set; }
        [field: SerializeField] public bool playOnAwake { get; set; }
        [field: SerializeField] public float spatialBlend { get; set; }
        [field: SerializeField] public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => _playing && clip != null && (loop || Time.unscaledTime - _startTime < clip.length);

        public void Play()
        {
            _playing = true;
            _startTime = Time.unscaledTime;
        }

        public void Stop() => _playing = false;

        internal override void EngineDisable() => Stop();

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which plays the clip once at its volume times
        /// volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
