using Braridex.Helpers;
using UnityEngine;

/// <summary>
/// While the battle can be paused, Escape pauses it: time stops, input goes to the pause maps and
/// the pause menu shows with its first button selected. Escape again resumes, unless the settings
/// were opened from the pause menu. The menu's buttons sit under this object and call
/// UnpauseGame and BackToMainMenu.
/// </summary>
public class PauseSystem : MonoBehaviour
{
  public GameObject PauseMenu;
  public bool IsInSettings;

  private RewiredInputMapsService _rewiredInputMapsService;

  private void Start()
  {
    _rewiredInputMapsService = FindObjectOfType<RewiredInputMapsService>();
  }

  private void Update()
  {
    if (!Arena.instance.CanPauseGame || !_escapePressed()) {
      return;
    }

    if (Game.instance.CurrentState != Game.State.Paused) {
      _pauseGame();
    } else if (!IsInSettings) {
      UnpauseGame();
    }
  }

  public void UnpauseGame()
  {
    Game.instance.CurrentState = Game.State.Playing;
    Time.timeScale = 1f;
    _rewiredInputMapsService.SetAllMapsToGameplay();
    UI.Hide(PauseMenu);
  }

  public void BackToMainMenu()
  {
    Game.instance.CurrentState = Game.State.Playing;
    Time.timeScale = 1f;
    SceneLoaderSystem.LoadScene("Menu");
  }

  private void _pauseGame()
  {
    Game.instance.CurrentState = Game.State.Paused;
    Time.timeScale = 0f;
    _rewiredInputMapsService.SetAllMapsToPause();
    UI.ShowAndSelect(PauseMenu);
  }

  private bool _escapePressed()
  {
    foreach (var player in Rewired.ReInput.players.Players) {
      if (player.GetButtonDown("Escape")) {
        return true;
      }
    }
    return false;
  }
}
