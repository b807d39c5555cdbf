/*
 * Triggers ProCamera2D camera shakes from three fixed presets. Shake does nothing when no
 * ProCamera2DShake instance exists. Otherwise it stops any shake in progress first, so a new
 * preset replaces the old one instead of stacking on it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class ScreenShakeHandler : MonoBehaviour
{
  public enum Preset
  {
    Small,
    Huge,
    LongRumble
  }
  public static void Shake (Preset preset)
  {
    if (ProCamera2DShake.Instance != null) {
      ProCamera2DShake.Instance.StopShaking();
      _doShake(preset);
    }
  }

  private static void _doShake (Preset preset)
  {
    switch (preset) {
      case Preset.Small:
        _doSmallShake();
        break;
      case Preset.Huge:
        _doHugeShake();
        break;
      case Preset.LongRumble:
        _doLongRumbleShake();
        break;
      default:
        break;
    }
  }

  private static void _doSmallShake ()
  {
    ProCamera2DShake.Instance.Shake(
      0.4f,
      new Vector2(10, 10),
      6,
      0.07f,
      -1f,
      default(Vector3),
      0.1f,
      false);
  }

  private static void _doHugeShake ()
  {
    // Compared with Small, the first two values are doubled (0.8 vs 0.4, 20 vs 10 on each axis),
    // and the third, fourth and seventh arguments are larger.
    ProCamera2DShake.Instance.Shake(
      0.8f,
      new Vector2(20, 20),
      26,
      0.22f,
      -1f,
      default(Vector3),
      0.2f,
      false);
  }

  private static void _doLongRumbleShake ()
  {
    // Has the largest first and third values (3 and 62) but the smallest strength vector, 3 on
    // each axis.
    ProCamera2DShake.Instance.Shake(
      3,
      new Vector2(3, 3),
      62,
      0.23f,
      -1f,
      default(Vector3),
      0.08f,
      false);
  }
}
