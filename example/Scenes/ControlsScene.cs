/*
 * Builds the controls screen: a stinger toward the Arena, the controls image, and a music system
 * given one 60-second tune.
 */
using System.Collections.Generic;
using static Example.GameObjectBuilder;

namespace Example
{
    public static class ControlsScene
    {
        public static void Build()
        {
            WarningScene.Stinger("Arena");
            Image("Controls Image", null, Art.Sprite("Controls"));
            var music = Object("DefaultControlsMusicSystem").AddComponent<DefaultControlsMusicSystem>();
            music.AudioMixer = Assets.Mixer;
            music.MenuTunes = new List<UnityEngine.AudioClip> { Art.Clip("Controls Tune", 60f) };
        }
    }
}
