// Stand-in for Unity (UnityEngine): Application, a standalone Linux player.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string dataPath => System.AppContext.BaseDirectory;
    }
}
