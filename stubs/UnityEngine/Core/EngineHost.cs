// Stand-in for Unity (UnityEngine): EngineHost, the host side of the engine stand-in: it steps
// frames, registers scenes, resources, layers and tags, makes prefabs and resets between runs.
using System;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public const float FrameDuration = 1f / 60f;
        public static int FrameCount { get; internal set; }

        public static event Action Resetting;
        public static event Action<string> SceneLoaded;
        public static event Action<string> Log;

        public static Vector3 MousePosition { get; set; }

        public static void Reset()
        {
            Engine.Reset();
            Physics2D.Reset();
            ParticleSystem.all.Clear();
            Time.Reset();
            Input.Reset();
            // With a fixed seed, each run after Reset draws the same Random sequence.
            Random.InitState(0);
            MousePosition = Vector3.zero;
            FrameCount = 0;
            PlayerPrefs.Reload();
            // Listeners run only after the engine's own state has been cleared.
            Resetting?.Invoke();
        }

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

        public static void RegisterResource(string path, Object asset) => Engine.resources[path] = asset;

        public static void DefineLayer(int layer, string name) => Engine.layers[name] = layer;

        public static void DefineTag(string tag) => Engine.tags.Add(tag);

        public static GameObject CreatePrefab(string name) => new GameObject(name) { isPrefab = true };

        public static void Step() => Engine.Step();

        public static void PressMouseButton(int button) => Input.pressed.Add(button);

        internal static void RaiseLog(string line) => Log?.Invoke(line);

        internal static void RaiseSceneLoaded(string name) => SceneLoaded?.Invoke(name);
    }
}
