/*
 * Keeps one persistent instance that plays sound effects through three mixer groups. PlayClipAt
 * spawns a copy of AudioSourcePrefab, for which OnEnable calls CreatePool(50), parents it under
 * DynamicAudioObjects, and starts a coroutine on the instance that plays it and calls Recycle on
 * it after one clip length. PlayClip and CreateOneShotAudioSource instead build new, unpooled
 * objects. The group fields are static and filled in Start, so a call made before Start gets a
 * null group. _fadeAudio is a coroutine that the caller must start itself.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;


public class AudioHandler : MonoBehaviour
{
  #region singleton
  public static AudioHandler instance { get; private set; }
  #endregion
  [SerializeField]
  public AudioMixer AudioMixer;
  [SerializeField]
  public GameObject AudioSourcePrefab;
  public static GameObject DynamicAudioObjects;
  private static AudioMixerGroup _sfxGroup;
  private static AudioMixerGroup _explosionsGroup;
  private static AudioMixerGroup _voicesGroup;

  private void Awake ()
  {
    // A later copy destroys itself, so instance and DynamicAudioObjects stay those of the first
    // copy. DynamicAudioObjects is looked up by name only once, and PlayClipAt parents every
    // source to it, so that object must exist in the scene where the first copy wakes.
    if (instance == null) {
      DontDestroyOnLoad(gameObject);
      instance = this;
      DynamicAudioObjects = GameObject.Find("DynamicAudioObjects");
    } else if (instance != this) {
      Destroy(gameObject);
    }
  }

  void OnEnable ()
  {
    AudioSourcePrefab.CreatePool(50);
  }

  void OnDisable ()
  {
    // Stops the play-and-recycle coroutines before the pooled objects are destroyed.
    StopAllCoroutines();
    AudioSourcePrefab.DestroyAll();
  }

  void Start ()
  {
    // FindMatchingGroups returns an array and [0] takes the first match, so the mixer must contain
    // each of the three groups or the indexing throws.
    _sfxGroup = AudioMixer.FindMatchingGroups("Sfx")[0];
    _explosionsGroup = AudioMixer.FindMatchingGroups("Explosions")[0];
    _voicesGroup = AudioMixer.FindMatchingGroups("Voices")[0];
  }

  public static AudioSource PlayClipAt(AudioClip clip, Vector3 position, bool randomPitch=false, string audioGroup="Sfx", bool loop=false, float volume=1f)
  {
    var roundAudioSourceGameObject = instance.AudioSourcePrefab.Spawn();
    var audioSource = roundAudioSourceGameObject.GetComponent<AudioSource>();
    roundAudioSourceGameObject.transform.position = position;
    roundAudioSourceGameObject.transform.parent = DynamicAudioObjects.transform;
    audioSource.volume = volume;
    audioSource.clip = clip;
    audioSource.loop = loop;
    audioSource.playOnAwake = false;
    // A blend of 0.5 mixes 2D and 3D playback equally, so position affects the sound only partly.
    audioSource.spatialBlend = 0.5f;
    audioSource.outputAudioMixerGroup = _getAudioGroup(audioGroup);
    if (randomPitch) {
      // Gives a pitch within ±5%, so repeated shots of one clip sound slightly different.
      audioSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
    } else {
      audioSource.pitch = 1f;
    }
    // The coroutine runs on the instance rather than on the spawned object, which is why
    // OnDisable's StopAllCoroutines reaches it.
    instance.StartCoroutine(instance._playAndRecycle(audioSource));
    return audioSource;
  }

  private IEnumerator _playAndRecycle (AudioSource audioSource)
  {
    audioSource.Play();
    // The wait is clip.length in scaled game time, whatever the pitch or loop setting.
    yield return new WaitForSeconds(audioSource.clip.length);
    // Unity's null check is true once the object has been destroyed during the wait, for example
    // by DestroyAll, and recycling is then skipped.
    if (audioSource != null) {
      audioSource.gameObject.Recycle();
    }
  }

  public static AudioSource PlayClip(AudioClip clip, float volume=1f, string audioGroup="Sfx", bool loop=false)
  {
    // spatialBlend keeps its default of 0 here, so the clip plays as 2D sound regardless of
    // position.
    var gameObject = new GameObject("AudioClip");
    var audioSource = gameObject.AddComponent<AudioSource>();
    audioSource.volume = volume;
    audioSource.loop = loop;
    audioSource.clip = clip;
    audioSource.playOnAwake = false;
    audioSource.outputAudioMixerGroup = _getAudioGroup(audioGroup);
    audioSource.Play();
    // Not pooled. The object is destroyed after one clip length, unless it loops: then the caller
    // stops and destroys it.
    if (!loop) {
      Destroy(gameObject, clip.length);
    }
    return audioSource;
  }

  /// <summary>
  /// Only the mixer group is set; the caller assigns the clip and plays it, and nothing here ever
  /// destroys the object.
  /// </summary>
  public static AudioSource CreateOneShotAudioSource (string audioGroup="Sfx")
  {
    var gameObject = new GameObject("OneShotAudioSource");
    gameObject.transform.position = Vector3.zero;
    var audioSource = gameObject.AddComponent<AudioSource>();
    audioSource.outputAudioMixerGroup = _getAudioGroup(audioGroup);
    return audioSource;
  }

  /// <summary>
  /// Fades between zero and the source's current volume. With timer 2 the step is 0.5, so the fade
  /// takes about 2 s at timeScale 1. A fade-out ends muted with the volume restored, so a later
  /// fade-in reaches it again.
  /// </summary>
  public IEnumerator _fadeAudio(AudioSource source, float timer, bool fadeIn)
  {
    if (source) {
      // The volume read here is the fade-in target and the value restored after a fade-out, so a
      // fade-in starts from 0 after unmuting.
      var volumeFromUnityEditor = source.volume;
      if (fadeIn) {
        source.mute = false;
      }
      float start = fadeIn ? 0.0f : volumeFromUnityEditor;
      float end = fadeIn ? volumeFromUnityEditor : 0.0f;
      float i = 0.0f;
      float step = 1.0f/timer;
      // The last pass may push i slightly past 1, and Mathf.Lerp clamps it, so the final volume is
      // exactly end.
      while (i <= 1.0) {
        i += step * Time.deltaTime;
        source.volume = Mathf.Lerp(start, end, i);
        yield return null;
      }
      if (!fadeIn) {
        source.mute = true;
        source.volume = volumeFromUnityEditor;
      }
    }
  }

  private static AudioMixerGroup _getAudioGroup (string audioGroup)
  {
    // Any name other than these three, including null, falls back to the Sfx group.
    if (audioGroup == "Sfx") {
      return _sfxGroup;
    } else if (audioGroup == "Explosions") {
      return _explosionsGroup;
    } else if (audioGroup == "Voices") {
      return _voicesGroup;
    }
    return _sfxGroup;
  }
}
