/*
 * Builds the warning scene around one WarningStingers component. Stinger creates it with NextScene
 * "Menu" and hands it the four camera effects, which it adds to the camera object. Build then
 * attaches top and bottom border objects, a container whose child text reads the flashing-lights
 * warning, and the boost impulse clip.
 */
using UnityEngine;
using static Example.GameObjectBuilder;

namespace Example
{
    public static class WarningScene
    {
        public static void Build()
        {
            var stinger = Stinger("Menu");
            stinger.TopBorder = Image("Top Border", null).gameObject;
            stinger.BottomBorder = Image("Bottom Border", null).gameObject;
            stinger.TextObjects = UI("Text Objects", null);
            Text("Warning Text", stinger.TextObjects.transform, "WARNING: FLASHING LIGHTS");
            stinger.BoostImpulseClip = Art.Clip("Boost Impulse");
        }

        public static WarningStingers Stinger(string nextScene)
        {
            // Each call adds the four effect components to the object that Camera() returns, so
            // the stinger only holds references to components that live on the camera.
            var camera = Camera().gameObject;
            var stinger = Object("Stinger").AddComponent<WarningStingers>();
            stinger.NextScene = nextScene;
            stinger.StingersBloomCameraEffect = camera.AddComponent<StingersBloomCameraEffect>();
            stinger.StingersBlurCameraEffect = camera.AddComponent<StingersBlurCameraEffect>();
            stinger.StingersChromaticAberrationCameraEffect = camera.AddComponent<StingersChromaticAberrationCameraEffect>();
            stinger.StingersCRTCameraEffect = camera.AddComponent<StingersCRTCameraEffect>();
            return stinger;
        }
    }
}
