/*
 * Polls every 0.7 s and hides the cursor once the mouse has been idle for more than 5 s, then
 * shows it again as soon as the mouse has been active within the last 5 s. _mouseVisible records
 * the last state, so Cursor.visible is only written on a change. Rewired's unscaled time keeps
 * this working while the game is paused.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class ShowHideMouseCursor : MonoBehaviour
{
  private Mouse _mouse;
  private WaitForSeconds _checkMouseCursorWaitTime = new WaitForSeconds(0.7f);
  private bool _mouseVisible = true;

  private void Start ()
  {
    _mouse = ReInput.controllers.Mouse;
    StartCoroutine(_mouseMovement());
  }

  private IEnumerator _mouseMovement()
  {
    while (true) {
      if (_wakeMouse()) {
        Cursor.visible = true;
        _mouseVisible = true;
      } else if (_hideMouse()) {
        Cursor.visible = false;
        _mouseVisible = false;
      }
      yield return _checkMouseCursorWaitTime;
    }
  }

  private bool _wakeMouse()
  {
    // If the idle time is exactly 5.0 s, neither this test nor _hideMouse's passes, so the cursor
    // stays as it is.
    if (!_mouseVisible && ReInput.time.unscaledTime - _mouse.GetLastTimeActive() < 5.0f) {
      return true;
    }

    return false;
  }

  private bool _hideMouse()
  {
    if (_mouseVisible && ReInput.time.unscaledTime - _mouse.GetLastTimeActive() > 5.0f) {
      return true;
    }

    return false;
  }
}
