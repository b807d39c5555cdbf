using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stinger camera's blur, kept as a level since nothing is rendered. RaiseBlur ramps it up for
/// the exit transition.
/// </summary>
public class StingersBlurCameraEffect : MonoBehaviour
{
  public float Blur;
  public float RaisedBlur = 3f;
  public float Duration = 1f;

  public void RaiseBlur()
  {
    DOTween.To(() => Blur, x => Blur = x, RaisedBlur, Duration).SetEase(Ease.InQuad);
  }
}
