/*
 * Reset button for the settings screen. A click turns the assigned toggles on and sets both volume
 * sliders to 1, shows RESET OK! and plays the reset clip. The label returns to RESET after five
 * seconds or whenever the button is enabled again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsResetButtonBehaviour : MonoBehaviour, IMoveHandler {
  public AudioClip MenuResetClip;
  public AudioClip MenuMoveClip;

  public GameObject ControlsToggle;
  public GameObject CloudToggle;
  public GameObject EffectsToggle;
  public GameObject MusicToggle;
  public GameObject MusicSlider;
  public GameObject SfxToggle;
  public GameObject SfxSlider;

  public void Start() {
    GetComponent<Button>().onClick.AddListener(() => {
      HandleClick();
    });
  }

  public void OnEnable() {
    ResetResetButton();
  }

  public void HandleClick() {
    // These set the widgets, not the settings, relying on each widget's change listener; an
    // assignment that leaves a value unchanged raises no event.
    ControlsToggle.GetComponent<Toggle>().isOn = true;
    CloudToggle.GetComponent<Toggle>().isOn = true;
    EffectsToggle.GetComponent<Toggle>().isOn = true;
    MusicToggle.GetComponent<Toggle>().isOn = true;
    SfxToggle.GetComponent<Toggle>().isOn = true;
    // Sliders come after the toggles: turning music or SFX on resets its slider to the initial
    // volume, and these lines then overwrite that with 1.
    MusicSlider.GetComponent<Slider>().value = 1;
    SfxSlider.GetComponent<Slider>().value = 1;


    transform.Find("Text").GetComponent<Text>().text = "RESET OK!";

    AudioHandler.PlayClip(MenuResetClip, 1);

    // The method is named by string, so renaming ResetResetButton would stop the label from
    // restoring without a compile error.
    Invoke("ResetResetButton", 5);
  }

  public void ResetResetButton() {
    // Needs a child named Text with a Text component, or the chained GetComponent throws.
    transform.Find("Text").GetComponent<Text>().text = "RESET";
  }

  public void OnMove(AxisEventData eventData) {
    bool verticalMove = new MoveDirection[2] { MoveDirection.Up, MoveDirection.Down }.Contains(eventData.moveDir);

    if (verticalMove) {
      AudioHandler.PlayClip(MenuMoveClip, 0.3f);
    }
  }
}
