// Stand-in for Unity (UnityEngine): Resources, the assets the host registered, and TextAsset.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out var asset) ? asset : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }
}
