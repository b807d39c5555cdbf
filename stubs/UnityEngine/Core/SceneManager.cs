// Stand-in for Unity (UnityEngine): UnityEngine.SceneManagement.SceneManager; LoadScene runs the
// builder that the host registered; inside a frame it happens at the frame's end.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
