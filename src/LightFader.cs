/*
 * Tweens the first Light found on this object or its children from its current intensity to zero
 * over FadeDuration seconds, with an OutQuad ease.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades the explosion's light out.
/// </summary>
public class LightFader : MonoBehaviour
{
  public float FadeDuration = 1f;

  private Light _light;

  private void Awake()
  {
    _light = GetComponentInChildren<Light>();
  }

  public void FadeOut()
  {
    DOTween.To(() => _light.intensity, x => _light.intensity = x, 0f, FadeDuration).SetEase(Ease.OutQuad);
  }
}
