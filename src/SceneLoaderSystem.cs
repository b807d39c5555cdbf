/*
 * Loads a scene by name through SceneManager in single mode, replacing the loaded scenes.
 */
using UnityEngine.SceneManagement;

public static class SceneLoaderSystem
{
  public static void LoadScene(string sceneName)
  {
    SceneManager.LoadScene(sceneName);
  }
}
