/*
 * Back button of the settings screen. A click, wired in Start, clears the pause system's
 * in-settings flag when one is assigned, saves settings, hides the settings canvas and shows and
 * selects the previous menu. Moving up from it plays the move clip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsBackButtonBehaviour : MonoBehaviour, IMoveHandler {
  public AudioClip MenuAcceptClip;
  public AudioClip MenuMoveClip;
  public PauseSystem PauseSystem;
  public GameObject PreviousMenuGameObject;
  public GameObject SettingsCanvas;
  private SettingsHandler _settingsHandler;

  public void Start() {
    // HandleClick relies on this handler, so it must not run before Start.
    _settingsHandler = Game.instance.GetComponent<SettingsHandler>();

    GetComponent<Button>().onClick.AddListener(() => {
      HandleClick();
    });
  }

  public void HandleClick() {
    // PauseSystem is optional and skipped when unassigned; settings are saved before the canvas is
    // hidden.
    if (PauseSystem != null) {
      PauseSystem.IsInSettings = false;
    }

    _settingsHandler.SaveSettings();
    Braridex.Helpers.UI.Hide(SettingsCanvas);
    Braridex.Helpers.UI.ShowAndSelect(PreviousMenuGameObject);
  }

  public void OnMove(AxisEventData eventData) {
    if (eventData.moveDir == MoveDirection.Up) {
      AudioHandler.PlayClip(MenuMoveClip, 0.3f);
    }
  }
}
