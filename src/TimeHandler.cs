using System;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

public class TimeHandler : MonoBehaviour
{
  /// <summary>
  /// Sets timeScale speed to newSpeed for holdDuration, and resume speed after.
  /// </summary>
  public static void SlowAndHold(float newSpeed, float holdDuration)
  {
    // Eases to newSpeed over 0.3 s, holds for holdDuration, then returns to 1 through ResumeSpeed.
    // Unscaled, so a slow or zero newSpeed stretches neither the ease nor the hold.
    var sequence = DOTween.Sequence();
    sequence.Append(
      DOTween.To(
        () => Time.timeScale,
        x => Time.timeScale = x,
        newSpeed,
        0.3f
      ).SetEase(Ease.OutQuint)
    ).Append(DOVirtual.DelayedCall(holdDuration, ResumeSpeed)).SetUpdate(true);
  }

  /// <summary>
  /// timeScale will change slowly over duration from current time to given newSpeed.
  /// </summary>
  public static void ChangeTimeScale (float newSpeed, float duration, bool stayPaused=false, Action callback=null)
  {
    // The unscaled update keeps the tween running as timeScale nears 0. The callback runs before
    // resuming. With stayPaused, timeScale stays at newSpeed.
    DOTween.To(
      () => Time.timeScale,
      x => Time.timeScale = x,
      newSpeed,
      duration
    ).SetEase(Ease.OutQuint)
    .SetUpdate(true)
    .OnComplete(() => {
      if (callback != null) {
        callback();
      }
      if (!stayPaused) {
        ResumeSpeed();
      }
    });
  }

  /// <summary>
  /// Simple way of resuming game speed.
  /// </summary>
  public static void ResumeSpeed()
  {
    // Unscaled, so it still runs from timeScale 0 and returns to 1 in 0.1 s.
    DOTween.To(
      () => Time.timeScale,
      x => Time.timeScale = x,
      1f,
      0.1f
    ).SetEase(Ease.InCirc)
    .SetUpdate(true);
  }
}
