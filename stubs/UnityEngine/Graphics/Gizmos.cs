// Stand-in for Unity (UnityEngine): Gizmos (editor drawing; draws nothing).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
