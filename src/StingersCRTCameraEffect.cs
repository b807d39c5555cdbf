using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stinger camera's CRT mask strength, kept as a level since nothing is rendered. DropMasks
/// fades the masks out for the exit transition.
/// </summary>
public class StingersCRTCameraEffect : MonoBehaviour
{
  public float MaskIntensity = 1f;
  public float Duration = 1f;

  public void DropMasks()
  {
    DOTween.To(() => MaskIntensity, x => MaskIntensity = x, 0f, Duration).SetEase(Ease.InQuad);
  }
}
