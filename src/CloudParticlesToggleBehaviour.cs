/*
 * Keeps a menu toggle and the cloud-particles setting in SettingsHandler in step. On enable the
 * toggle shows the stored value, and a click flips the stored value. Left and right navigation
 * force it off or on, while up and down navigation only play the move clip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Toggle))]
public class CloudParticlesToggleBehaviour : MonoBehaviour, IMoveHandler {
  public AudioClip MenuMoveClip;

  private Toggle _toggle;
  private Text _musicLabel;
  private SettingsHandler _settingsHandler;

  public void Awake() {
    _toggle = GetComponent<Toggle>();
    _settingsHandler = Game.instance.GetComponent<SettingsHandler>();
  }

  public void Start() {
    _toggle.onValueChanged.AddListener((bool val) => {
      HandleValueChanged();
    });
  }

  public void OnEnable() {
    Toggle(_settingsHandler.CloudParticlesOn);
  }

  /// <summary>
  /// The stored setting, not the click's new value, decides the state; the click has already set
  /// isOn to that state, so assigning it again in Toggle raises no second change event.
  /// </summary>
  public void HandleValueChanged() {
    Toggle(!_settingsHandler.CloudParticlesOn);
  }

  /// <summary>
  /// Shared by the enable, click and navigation paths, so the visible check mark and the stored
  /// setting are always written together.
  /// </summary>
  public void Toggle(bool enabled) {
    _toggle.isOn = enabled;
    _settingsHandler.ToggleCloudParticles(enabled);
  }

  public void OnMove(AxisEventData eventData) {
    if (eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down) {
      AudioHandler.PlayClip(MenuMoveClip, 0.3f);
    }

    if (eventData.moveDir == MoveDirection.Left) {
      // When this actually changes isOn, the toggle's listener runs HandleValueChanged
      // synchronously, before ToggleCloudParticles is called inside Toggle.
      Toggle(false);
    }
    if (eventData.moveDir == MoveDirection.Right) {
      Toggle(true);
    }
  }
}
