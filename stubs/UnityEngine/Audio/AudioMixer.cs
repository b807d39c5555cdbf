// Stand-in for Unity (UnityEngine.Audio): AudioMixer, with one group per sub-path and the floats set.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!_groups.TryGetValue(subPath, out var group))
                _groups[subPath] = group = new AudioMixerGroup { name = subPath };
            return new[] { group };
        }

        /// <summary>
        /// Any name is stored and true is returned, unlike Unity, which returns false when no
        /// exposed parameter has that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _floats.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
    }
}
