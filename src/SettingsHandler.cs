/*
 * Loads settings from PlayerPrefs in Awake, with every toggle defaulting to on and both volumes to
 * 1.0, then saves them straight back so every key exists afterward. Start pushes the stored
 * volumes to AudioHandler.instance's mixer, so that instance must exist by then. Each public
 * setter changes a field and saves all settings. Update samples the frame rate while cloud
 * particles are on and turns them off once the average falls below 27 fps.
 */
using Braridex.Helpers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsHandler : MonoBehaviour
{
  public bool ShowControlsOn;
  public bool CameraEffectsOn;
  public bool CloudParticlesOn;
  public bool MusicOn;
  public bool SfxOn;
  public float InitMusicVolume;
  public float InitSfxVolume;
  private float _dt;
  private float _fps;
  private int _frameCount;
  private float _sum;
  private List<float> _lastFPSSamples = new List<float>();
  private float _updateRate = 2.0f;

  private void Awake ()
  {
    ShowControlsOn = PlayerPrefsHelper.GetBool("ShowControlsOn", true);
    CameraEffectsOn = PlayerPrefsHelper.GetBool("CameraEffectsOn", true);
    CloudParticlesOn = PlayerPrefsHelper.GetBool("CloudParticlesOn", true);
    MusicOn = PlayerPrefsHelper.GetBool("MusicOn", true);
    SfxOn = PlayerPrefsHelper.GetBool("SfxOn", true);
    InitMusicVolume = PlayerPrefs.GetFloat("InitMusicVolume", 1.0f);
    InitSfxVolume = PlayerPrefs.GetFloat("InitSfxVolume", 1.0f);
    SaveSettings();
  }

  private void Start ()
  {
    _setInitialMusicVolume();
    _setInitialSfxVolume();
  }

  private void Update ()
  {
    _adjustQualityDueToFPS();
  }

  private void _adjustQualityDueToFPS ()
  {
    if (!CloudParticlesOn) {
      return;
    }

    _frameCount++;
    _dt += Time.deltaTime;
    // Recomputes fps every half second (_updateRate 2): 14 frames over 0.52 s gives about 26.9
    // fps, and subtracting 0.5 carries the extra 0.02 s into the next interval.
    if (_dt > 1.0f/_updateRate) {
      _fps = _frameCount/_dt ;
      _frameCount = 0;
      _dt -= 1.0f/_updateRate;
    }

    // A sample is added every frame, not every measurement, so the list holds the last 100 frames,
    // each repeating the latest half-second reading. Before the first reading these samples are 0.
    _lastFPSSamples.Add(_fps);
    if (_lastFPSSamples.Count > 100) {
      float averageFPS = 0;
      _lastFPSSamples.RemoveAt(0);

      _sum = 0;
      for (int i = 0;  i < _lastFPSSamples.Count; i++) {
        _sum += _lastFPSSamples[i];
      }

      // Skips the check while every sample is still the initial 0.
      if (_sum == 0) {
        return;
      }

      averageFPS = _sum/_lastFPSSamples.Count;

      if (averageFPS < 27.0f) {
        // Once the clouds are off, the early return above stops all sampling.
        ToggleCloudParticles(false);
      }
    }
  }

  public void SaveSettings()
  {
    PlayerPrefsHelper.SetBool("ShowControlsOn", ShowControlsOn);
    PlayerPrefsHelper.SetBool("CameraEffectsOn", CameraEffectsOn);
    PlayerPrefsHelper.SetBool("CloudParticlesOn", CloudParticlesOn);
    PlayerPrefsHelper.SetBool("MusicOn", MusicOn);
    PlayerPrefsHelper.SetBool("SfxOn", SfxOn);
    PlayerPrefs.SetFloat("InitMusicVolume", InitMusicVolume);
    PlayerPrefs.SetFloat("InitSfxVolume", InitSfxVolume);
  }

  public void ToggleShowControls(bool enabled)
  {
    ShowControlsOn = enabled;
    SaveSettings();
  }

  public void ToggleCameraEffects(bool enabled)
  {
    CameraEffectsOn = enabled;
    SaveSettings();
  }

  public void ToggleCloudParticles(bool enabled)
  {
    CloudParticlesOn = enabled;
    var cloudParticlesConfig = FindObjectOfType<CloudParticlesConfig>();
    if (cloudParticlesConfig != null) {
      cloudParticlesConfig.ToggleLitCloud(CloudParticlesOn);
    }
    SaveSettings();
  }

  public void ToggleMusic()
  {
    MusicOn = !MusicOn;

    float volumeValue;
    if (MusicOn) {
      volumeValue = InitMusicVolume;
    } else {
      volumeValue = 0;
    }

    _setMusicVolume(volumeValue);
    SaveSettings();
  }

  public void ToggleSfx()
  {
    SfxOn = !SfxOn;

    if (SfxOn) {
      _setSfxVolume(InitSfxVolume);
    } else {
      _setSfxVolume(0);
    }

    SaveSettings();
  }

  /// <summary>
  /// With music off, the slider value is not stored, but settings are still saved.
  /// </summary>
  public void AdjustMusicVolume(float value)
  {
    if (MusicOn) {
      InitMusicVolume = value;
      _setMusicVolume(InitMusicVolume);
    }

    SaveSettings();
  }

  public void AdjustSfxVolume(float value)
  {
    if (SfxOn) {
      InitSfxVolume = value;
      _setSfxVolume(InitSfxVolume);
    }

    SaveSettings();
  }

  private void _setMusicVolume(float db)
  {
    // Music is scaled to a fifth before conversion, so 1.0 becomes 0.2. A value of 0 passes
    // through unchanged.
    if (db > 0f) {
      db /= 5f;
    }
    AudioHandler.instance.AudioMixer.SetFloat("MusicVolume", Audio.LinearToDecibel(db));
  }

  private void _setSfxVolume(float db)
  {
    if (db > 0f) {
      // Sfx is scaled by 1/1.25, so 1.0 becomes 0.8, and the same level goes to all three groups
      // that AudioHandler routes sounds to.
      db /= 1.25f;
    }
    AudioHandler.instance.AudioMixer.SetFloat("SfxVolume", Audio.LinearToDecibel(db));
    AudioHandler.instance.AudioMixer.SetFloat("ExplosionsVolume", Audio.LinearToDecibel(db));
    AudioHandler.instance.AudioMixer.SetFloat("VoicesVolume", Audio.LinearToDecibel(db));
  }

  private void _setInitialMusicVolume ()
  {
    float volumeValue;
    if (MusicOn) {
      volumeValue = InitMusicVolume;
    } else {
      volumeValue = 0;
    }

    _setMusicVolume(volumeValue);
  }

  private void _setInitialSfxVolume ()
  {
    float volumeValue;
    if (SfxOn) {
      volumeValue = InitSfxVolume;
    } else {
      volumeValue = 0;
    }

    _setSfxVolume(volumeValue);
  }
}
