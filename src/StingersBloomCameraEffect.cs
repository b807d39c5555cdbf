using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stinger camera's bloom, kept as a level since nothing is rendered. UpBloom ramps it up for
/// the exit transition.
/// </summary>
public class StingersBloomCameraEffect : MonoBehaviour
{
  public float Bloom;
  public float RaisedBloom = 4f;
  public float Duration = 1f;

  public void UpBloom()
  {
    DOTween.To(() => Bloom, x => Bloom = x, RaisedBloom, Duration).SetEase(Ease.InQuad);
  }
}
