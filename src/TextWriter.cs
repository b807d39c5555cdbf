/*
 * Types the Text component's authored string out one character at a time, then shows the back
 * text. A confirm input from any Rewired player, or a player-0 left mouse click, during typing
 * shrinks the per-letter delay and shows the back text at once. Once typing has finished, the same
 * input loads the Menu scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Braridex;

public class TextWriter : MonoBehaviour {
  private string _originalText;
  private Text _textUI;
  private bool _isTyping;
  private bool _confirmPressed;

  public Text BackText;

  public float TypeSpeed;

  private void Awake() {
    _textUI = transform.GetComponent<Text>();
    // The authored text is captured and the label blanked so the coroutine started in Start can
    // rebuild it.
    _originalText = _textUI.text;
    _textUI.text = string.Empty;
  }

  private void Start() {
    _isTyping = true;
    StartCoroutine(TextScroll());
  }

  private void Update() {
    GetInput();
    ProcessInput();
  }

  private void GetInput() {
    foreach (Rewired.Player rePlayer in Rewired.ReInput.players.Players) {
      if (rePlayer.GetButtonDown("Escape") || rePlayer.GetButtonDown("Accept") || rePlayer.GetButtonDown("Fire") || (rePlayer.id == 0 && Input.GetMouseButtonDown(0))) {
        _confirmPressed = true;
      }
    }
  }

  private void ProcessInput() {
    if (_confirmPressed) {
      if (_isTyping) {
        // The coroutine reads TypeSpeed on each wait, so the shorter delay applies from the next
        // letter; a wait this short ends on the next frame, giving about one letter per frame.
        TypeSpeed = 0.0005f;
        _confirmPressed = false;

        ShowBackText();
      } else {
        UnloadStoryScene();
      }
    }
  }

  private IEnumerator TextScroll() {
    int letter = 0;
    _isTyping = true;
    // The loop stops one letter short and SetComplete writes the whole string: for "Hi!" it types
    // "Hi" and then shows "Hi!". An empty string skips the loop entirely.
    while (_isTyping && letter < _originalText.Length - 1) {
      _textUI.text += _originalText[letter];
      letter++;
      yield return new WaitForSeconds(TypeSpeed);
    }

    SetComplete();
  }

  private void SetComplete() {
    _textUI.text = _originalText;
    _isTyping = false;
    ShowBackText();
  }

  private void ShowBackText() {
    BackText.gameObject.SetActive(true);
  }

  private void UnloadStoryScene() {
    SceneLoaderSystem.LoadScene("Menu");
  }
}
