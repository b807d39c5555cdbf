using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stinger camera's chromatic aberration, kept as a level since nothing is rendered.
/// UpChromaticAberration ramps it up for the exit transition.
/// </summary>
public class StingersChromaticAberrationCameraEffect : MonoBehaviour
{
  public float ChromaticAberration;
  public float RaisedChromaticAberration = 1f;
  public float Duration = 1f;

  public void UpChromaticAberration()
  {
    DOTween.To(() => ChromaticAberration, x => ChromaticAberration = x, RaisedChromaticAberration, Duration).SetEase(Ease.InQuad);
  }
}
