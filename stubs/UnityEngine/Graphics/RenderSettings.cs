// Stand-in for Unity (UnityEngine): RenderSettings, ambient colours stored.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
    }
}
