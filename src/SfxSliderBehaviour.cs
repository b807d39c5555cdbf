/*
 * Binds the SFX volume slider to SettingsHandler. When enabled it is made interactable at the
 * initial SFX volume if SFX is on, or locked at zero if not. Drags and 0.1 navigation steps are
 * sent to AdjustSfxVolume, and each actual value change plays the volume-adjust clip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SfxSliderBehaviour: MonoBehaviour {
  public AudioClip MenuVolumeAdjustClip;

  private SettingsHandler _settingsHandler;
  private Slider _sfxSlider;

  public void Awake() {
    _settingsHandler = Game.instance.GetComponent<SettingsHandler>();
    _sfxSlider = GetComponent<Slider>();
  }

  public void OnEnable() {
    Toggle(_settingsHandler.SfxOn);
  }

  public void Start() {
    _sfxSlider.onValueChanged.AddListener(HandleValueChanged);
  }

  public void Toggle(bool enabled) {
    GetComponent<Slider>().interactable = enabled;
    float value = enabled ? Game.instance.GetComponent<SettingsHandler>().InitSfxVolume : 0;
    // Setting value raises onValueChanged when it differs, so enabling or disabling also calls
    // AdjustSfxVolume and plays the adjust clip.
    GetComponent<Slider>().value = value;
  }

  public void ChangeValue(MoveDirection moveDir) {
    if (moveDir == MoveDirection.Left) {
      // The slider clamps to its range; a step at the end of the range changes nothing, fires no
      // event and plays no clip.
      _sfxSlider.value -= 0.1f;
    } else if (moveDir == MoveDirection.Right) {
      _sfxSlider.value += 0.1f;
    }

    // A changed value has already reached HandleValueChanged through the slider's listener.
    _settingsHandler.AdjustSfxVolume(_sfxSlider.value);
  }

  public void HandleValueChanged(float newValue) {
    // Reassigning the value the slider already holds raises no further change event.
    _sfxSlider.value = newValue;
    _settingsHandler.AdjustSfxVolume(newValue);
    // Plays on every change, including those from Toggle and ChangeValue.
    AudioHandler.PlayClip(MenuVolumeAdjustClip, 0.3f);
  }
}
