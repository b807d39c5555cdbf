/*
 * SFX on/off toggle that mirrors SettingsHandler.SfxOn in its label, check state and paired SFX
 * slider. A click flips the stored setting through ToggleSfx and redraws from the result. Up and
 * down navigation play the move clip, and left or right step the slider while SFX is on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SfxToggleBehaviour : MonoBehaviour, IMoveHandler {
  public AudioClip MenuAcceptClip;
  public AudioClip MenuMoveClip;
  public GameObject SettingsMenu;
  public Slider SfxSlider;

  private SfxSliderBehaviour _sfxSliderBehaviour;
  private Toggle _sfxToggle;
  private Text _sfxLabel;
  private SettingsHandler _settingsHandler;

  public void Awake() {
    // Needs SfxSlider to carry SfxSliderBehaviour and a child named Label with a Text; Find
    // returns null otherwise and the chained GetComponent throws.
    _sfxSliderBehaviour = SfxSlider.GetComponent<SfxSliderBehaviour>();
    _sfxToggle = GetComponent<Toggle>();
    _sfxLabel = transform.Find("Label").GetComponent<Text>();
    _settingsHandler = Game.instance.GetComponent<SettingsHandler>();
  }

  public void Start() {
    _sfxToggle.onValueChanged.AddListener((bool val) => {
      HandleValueChanged();
    });
  }

  public void OnEnable() {
    Toggle(_settingsHandler.SfxOn);
  }

  /// <summary>
  /// The new state is read back from SettingsHandler after ToggleSfx rather than taken from the
  /// click's value.
  /// </summary>
  public void HandleValueChanged() {
    _settingsHandler.ToggleSfx();
    Toggle(_settingsHandler.SfxOn);
  }

  /// <summary>
  /// Both branches write the label, the check state and the slider, so turning SFX off also zeroes
  /// and locks the slider.
  /// </summary>
  public void Toggle(bool enabled) {
    if (enabled) {
      _sfxLabel.text = "SFX ON";
      _sfxToggle.isOn = true;
      _sfxSliderBehaviour.Toggle(true);
    } else {
      _sfxLabel.text = "SFX OFF";
      _sfxToggle.isOn = false;
      _sfxSliderBehaviour.Toggle(false);
    }
  }

  public void OnMove(AxisEventData eventData) {
    bool horizontalMove = new MoveDirection[2] { MoveDirection.Left, MoveDirection.Right }.Contains(eventData.moveDir);
    bool verticalMove = new MoveDirection[2] { MoveDirection.Up, MoveDirection.Down }.Contains(eventData.moveDir);

    if (verticalMove) {
      AudioHandler.PlayClip(MenuMoveClip, 0.3f);
    }
    // Left and right step the SFX slider while SFX is on; up and down only play the move clip.
    if (horizontalMove && _settingsHandler.SfxOn) {
      _sfxSliderBehaviour.ChangeValue(eventData.moveDir);
    }
  }
}
