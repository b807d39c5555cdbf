using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MenuMusicSystem : MonoBehaviour {

	public MenuMusicSystemUI MenuMusicSystemUI;

	public AudioMixer AudioMixer;
	public List<AudioClip> MenuTunes;

	int _currentTuneIndex = 0;
	AudioMixerGroup[] _musicGroup;
	AudioSource _musicAudioSource;

	void Start() {
		// Must run before _createAudioSource, which reads the first matching group.
		_musicGroup = AudioMixer.FindMatchingGroups("Music");
		_musicAudioSource = _createAudioSource();
		// Shuffles the list in place, so indexes refer to the shuffled order.
		MenuTunes = _shuffleList(MenuTunes);
		_playNextSong();
	}

	// Update is called once per frame
	void Update() {
	}

	public string CurrentSongName() {
		// Valid only after Start has shuffled and started the list.
		return MenuTunes[_currentTuneIndex].name;
	}

	void _playSong(AudioClip clip) {
		_musicAudioSource.clip = clip;
		_musicAudioSource.Play();

		MenuMusicSystemUI.UpdateAndShowMusicText(CurrentSongName());

		// Schedule the next song to start when the current one ended.
		Invoke("_queueNextSong", clip.length);
	}

	void _queueNextSong() {
		_nextTuneIndex();
		_playNextSong();
	}

	void _playNextSong() {
		AudioClip clip = MenuTunes[_currentTuneIndex];
		_playSong(clip);
	}
	int _nextTuneIndex() {
		_currentTuneIndex++;

		// Go back to the first tune when we reach the end
		if (MenuTunes.Count == _currentTuneIndex) {
			_currentTuneIndex = 0;
		}

		return _currentTuneIndex;
	}

	AudioSource _createAudioSource() {
		var gameObject = new GameObject("MusicPlayer");

		// Create & configure the audio source component.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.outputAudioMixerGroup = _musicGroup[0];

		// Return the source component.
		return source;
	}

	static List<AudioClip> _shuffleList(List<AudioClip> audioClipList) {
		System.Random random = new System.Random();

		AudioClip audioClipHolder;
		int n = audioClipList.Count;
		for (int i = 0; i < n; i++) {
			// r ranges over i..n-1; with n = 5 and i = 2 it picks 2, 3 or 4.
			int r = i + (int)(random.NextDouble() * (n - i));
			audioClipHolder = audioClipList[r];
			audioClipList[r] = audioClipList[i];
			audioClipList[i] = audioClipHolder;
		}

		return audioClipList;
	}
}
