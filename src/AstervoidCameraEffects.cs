using DG.Tweening;

/// <summary>
/// The post effects of the current camera, kept as levels since nothing is rendered: a base bloom,
/// plus bloom and noise bursts that ease back over their duration. Every call does nothing while
/// camera effects are off in the settings.
/// </summary>
public static class AstervoidCameraEffects
{
  public static float BaseBloomIntensity { get; private set; }
  public static float BloomIntensity { get; private set; }
  public static float NoiseIntensity { get; private set; }

  public static void SetBloomIntensity(float intensity)
  {
    if (!_cameraEffectsOn()) {
      return;
    }
    BaseBloomIntensity = intensity;
    BloomIntensity = intensity;
  }

  public static void Bloomingtons(float intensity, float duration)
  {
    if (!_cameraEffectsOn()) {
      return;
    }
    BloomIntensity = BaseBloomIntensity + intensity;
    DOTween.To(() => BloomIntensity, x => BloomIntensity = x, BaseBloomIntensity, duration).SetEase(Ease.OutQuad);
  }

  public static void BringTheNoise(float intensity, float duration)
  {
    if (!_cameraEffectsOn()) {
      return;
    }
    NoiseIntensity = intensity;
    DOTween.To(() => NoiseIntensity, x => NoiseIntensity = x, 0f, duration).SetEase(Ease.OutQuad);
  }

  private static bool _cameraEffectsOn()
  {
    return Game.instance.GetComponent<SettingsHandler>().CameraEffectsOn;
  }
}
