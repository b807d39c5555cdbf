/*
 * Music on/off toggle that mirrors SettingsHandler.MusicOn in its label, check state and the
 * paired music slider. A click flips the stored setting through ToggleMusic and redraws from the
 * result. While music is on, left and right navigation step the slider; down navigation plays the
 * move clip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MusicToggleBehaviour : MonoBehaviour, IMoveHandler {
  public AudioClip MenuMoveClip;
  public GameObject SettingsMenu;
  public Slider MusicSlider;

  private MusicSliderBehaviour _musicSliderBehaviour;
  private Toggle _musicToggle;
  private Text _musicLabel;
  private SettingsHandler _settingsHandler;

  public void Awake() {
    // Needs MusicSlider to carry MusicSliderBehaviour and a child named Label with a Text; Find
    // returns null otherwise and the chained GetComponent throws.
    _musicSliderBehaviour = MusicSlider.GetComponent<MusicSliderBehaviour>();
    _musicToggle = GetComponent<Toggle>();
    _musicLabel = transform.Find("Label").GetComponent<Text>();
    _settingsHandler = Game.instance.GetComponent<SettingsHandler>();
  }

  public void Start() {
    _musicToggle.onValueChanged.AddListener((bool val) => {
      HandleValueChanged();
    });
  }

  public void OnEnable() {
    Toggle(_settingsHandler.MusicOn);
  }

  /// <summary>
  /// The new state is read back from SettingsHandler after ToggleMusic rather than taken from the
  /// click's value.
  /// </summary>
  public void HandleValueChanged() {
    _settingsHandler.ToggleMusic();
    Toggle(_settingsHandler.MusicOn);
  }

  /// <summary>
  /// Both branches write the label, the check state and the slider, so turning music off also
  /// zeroes and locks the slider.
  /// </summary>
  public void Toggle(bool enabled) {
    if (enabled) {
      _musicLabel.text = "MUSIC ON";
      _musicToggle.isOn = true;
      _musicSliderBehaviour.Toggle(true);
    } else {
      _musicLabel.text = "MUSIC OFF";
      _musicToggle.isOn = false;
      _musicSliderBehaviour.Toggle(false);
    }
  }

  public void OnMove(AxisEventData eventData) {
    // Only Left and Right count as horizontal; Up plays no sound here, unlike Down.
    bool horizontalMove = new MoveDirection[2] { MoveDirection.Left, MoveDirection.Right }.Contains(eventData.moveDir);

    if (eventData.moveDir == MoveDirection.Down) {
      AudioHandler.PlayClip(MenuMoveClip, 0.3f);
    }
    // Left and right step the music slider instead of changing the toggle, while music is on.
    if (horizontalMove && _settingsHandler.MusicOn) {
      _musicSliderBehaviour.ChangeValue(eventData.moveDir);
    }
  }
}
