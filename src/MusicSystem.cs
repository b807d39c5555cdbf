using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The arena's music, played like MenuMusicSystem: the tunes are shuffled and played in turn
/// through the mixer's Music group. Sudden death cross-fades to the looping tense tune.
/// </summary>
public class MusicSystem : MonoBehaviour
{
  public AudioMixer AudioMixer;
  public List<AudioClip> ArenaTunes = new List<AudioClip>();
  public AudioClip TenseTune;
  public float FadeDuration = 2f;

  private int _currentTuneIndex;
  private AudioMixerGroup _musicGroup;
  private AudioSource _musicAudioSource;

  private void Start()
  {
    _musicGroup = AudioMixer.FindMatchingGroups("Music")[0];
    _musicAudioSource = _createAudioSource();
    _shuffleTunes();
    _playCurrentTune();
  }

  public void FadeOutCurrentAndFadeInTenseMusic()
  {
    CancelInvoke("_playNextTune");
    StartCoroutine(AudioHandler.instance._fadeAudio(_musicAudioSource, FadeDuration, false));

    var tenseAudioSource = _createAudioSource();
    tenseAudioSource.clip = TenseTune;
    tenseAudioSource.loop = true;
    tenseAudioSource.Play();
    StartCoroutine(AudioHandler.instance._fadeAudio(tenseAudioSource, FadeDuration, true));
  }

  private void _playCurrentTune()
  {
    var clip = ArenaTunes[_currentTuneIndex];
    _musicAudioSource.clip = clip;
    _musicAudioSource.Play();
    // Called by name when the clip ends; FadeOutCurrentAndFadeInTenseMusic cancels it.
    Invoke("_playNextTune", clip.length);
  }

  private void _playNextTune()
  {
    _currentTuneIndex = (_currentTuneIndex + 1) % ArenaTunes.Count;
    _playCurrentTune();
  }

  private AudioSource _createAudioSource()
  {
    var source = new GameObject("MusicPlayer").AddComponent<AudioSource>();
    source.playOnAwake = false;
    source.outputAudioMixerGroup = _musicGroup;
    return source;
  }

  private void _shuffleTunes()
  {
    for (int i = 0; i < ArenaTunes.Count; i++) {
      int r = Random.Range(i, ArenaTunes.Count);
      var tune = ArenaTunes[r];
      ArenaTunes[r] = ArenaTunes[i];
      ArenaTunes[i] = tune;
    }
  }
}
