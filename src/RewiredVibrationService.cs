/*
 * Sends rumble to the joysticks of every Rewired player and skips those that do not support
 * vibration; StopVibration stops all of them. Vibrate returns at once in the editor, but
 * StopVibration runs there too.
 */
using UnityEngine;
using Rewired;

public static class RewiredVibrationService
{
  /**
    * Level is from 0.0 to 1.0f
    */
  public static void Vibrate(float level, float duration)
  {
    if (Application.isEditor) {
      return;
    }

    foreach (var player in ReInput.players.Players) {
     foreach (var joystick in player.controllers.Joysticks) {
        if (!joystick.supportsVibration) {
          continue;
        }

        _vibrate(joystick, level, duration);
      }
    }
  }

  public static void StopVibration()
  {
    foreach (var player in ReInput.players.Players) {
      foreach (var joystick in player.controllers.Joysticks) {
        joystick.StopVibration();
      }
    }
  }

  private static void _vibrate (Joystick joystick, float level, float duration)
  {
    // This repeats the editor check, so _vibrate does nothing in the editor even when called
    // directly.
    if (Application.isEditor) {
      return;
    }

    // The same level and duration are passed for both motor arguments.
    joystick.SetVibration(level, level, duration, duration);
  }
}
