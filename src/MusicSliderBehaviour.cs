/*
 * Binds the music volume slider to SettingsHandler. When enabled it is made interactable at the
 * initial music volume if music is on, or locked at zero if not. Drags and 0.1 navigation steps
 * are passed on as the new music volume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MusicSliderBehaviour: MonoBehaviour {
  private SettingsHandler _settingsHandler;
  private Slider _musicSlider;

  public void Awake() {
    _settingsHandler = Game.instance.GetComponent<SettingsHandler>();
    _musicSlider = GetComponent<Slider>();
  }

  public void OnEnable() {
    Toggle(_settingsHandler.MusicOn);
  }

  public void Start() {
    _musicSlider.onValueChanged.AddListener(HandleValueChanged);
  }

  public void Toggle(bool enabled) {
    GetComponent<Slider>().interactable = enabled;
    // Setting value raises onValueChanged when it differs, so HandleValueChanged also sends this
    // value to AdjustMusicVolume; re-enabling restores InitMusicVolume, not the last dragged
    // value.
    float value = enabled ? Game.instance.GetComponent<SettingsHandler>().InitMusicVolume : 0;
    GetComponent<Slider>().value = value;
  }

  public void ChangeValue(MoveDirection moveDir) {
    if (moveDir == MoveDirection.Left) {
      // The slider clamps the result to its range; a real change also reaches HandleValueChanged
      // through the listener, so one step can call AdjustMusicVolume twice.
      _musicSlider.value -= 0.1f;
    } else if (moveDir == MoveDirection.Right) {
      _musicSlider.value += 0.1f;
    }

    _settingsHandler.AdjustMusicVolume(_musicSlider.value);
  }


  public void HandleValueChanged(float newValue) {
    // Reassigning the value the slider already holds raises no further change event.
    _musicSlider.value = newValue;
    _settingsHandler.AdjustMusicVolume(newValue);
  }
}
