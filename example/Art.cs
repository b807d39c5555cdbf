/*
 * Makes bare named assets: empty sprites and materials, and silent mono clips.
 */
using UnityEngine;

namespace Example
{
    public static class Art
    {
        const int Frequency = 44100;

        public static Sprite Sprite(string name) => new Sprite { name = name };

        /// <summary>
        /// Length in samples is seconds times 44100, truncated, so 1.5 seconds gives 66150 samples.
        /// </summary>
        public static AudioClip Clip(string name, float seconds = 1f) =>
            AudioClip.Create(name, (int)(seconds * Frequency), 1, Frequency, false);

        public static Material Material(string name) => new Material { name = name };
    }
}
