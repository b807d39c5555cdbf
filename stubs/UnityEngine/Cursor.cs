// Stand-in for Unity (UnityEngine): Cursor and CursorMode; only the visibility is kept.
namespace UnityEngine
{
    public static class Cursor
    {
        static Cursor() => EngineHost.Resetting += () => visible = true;

        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public enum CursorMode
    {
        Auto
    }
}
