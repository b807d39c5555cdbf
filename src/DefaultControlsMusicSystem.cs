/*
 * Plays the first clip of MenuTunes once on Start through a new MusicPlayer object. The audio is
 * routed into the mixer's Music group, quietened, and muffled by a low-pass filter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class DefaultControlsMusicSystem : MonoBehaviour {

	public AudioMixer AudioMixer;
	public List<AudioClip> MenuTunes;

	AudioMixerGroup[] _musicGroup;
	AudioSource _musicAudioSource;

	void Start() {
		// This must run before _createAudioSource, which reads _musicGroup[0]; the mixer needs a
		// group matching "Music", and MenuTunes must hold at least one clip.
		_musicGroup = AudioMixer.FindMatchingGroups("Music");
		_musicAudioSource = _createAudioSource();
		AudioClip clip = MenuTunes[0];
		_playSong(clip);
	}

	void _playSong(AudioClip clip) {
		_musicAudioSource.clip = clip;
		_musicAudioSource.Play();
	}
	AudioSource _createAudioSource() {
		var gameObject = new GameObject("MusicPlayer");

		// Create & configure the audio source component.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		// Volume 0.2 and a 2000 Hz cutoff with Q of 2 give a quiet, dull background track.
		source.volume = 0.2f;
		source.outputAudioMixerGroup = _musicGroup[0];

		// Create & configure low pass filter.
		var filter = gameObject.AddComponent<AudioLowPassFilter>();
		filter.cutoffFrequency = 2000f;
		filter.lowpassResonanceQ = 2f;

		// Return the source component.
		return source;
	}
}
