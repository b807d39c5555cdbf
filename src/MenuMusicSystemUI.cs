/*
 * Shows a song title with DOTween fades: first it hides both texts, then it fades them in, then it
 * fades them out again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuMusicSystemUI : MonoBehaviour {

	public Text MusicText;
	public Text NowPlayingText;

	public void UpdateAndShowMusicText(string currentSongName) {
		NowPlayingText.DOFade(0, 0.01f);
		// The near-instant fade hides the previous title, and its completion starts the fade-in.
		MusicText.DOFade(0, 0.01f).OnComplete(FadeInSongName);
		MusicText.text = string.Format("{0}", currentSongName);
	}

	public void FadeInSongName() {
		NowPlayingText.DOFade(1, 0.3f).SetDelay(4).SetEase(Ease.InQuad);
		// The song name is fully visible after about 5.2 seconds; its completion then starts the
		// fade-out, so it disappears after roughly 12 more seconds.
		MusicText.DOFade(1, 0.7f).SetDelay(4.5f).SetEase(Ease.InQuad).OnComplete(FadeOutSongName);
	}

	public void FadeOutSongName() {
		NowPlayingText.DOFade(0, 0.9f).SetDelay(6.5f).SetEase(Ease.InQuad);
		MusicText.DOFade(0, 1.5f).SetDelay(7.0f).SetEase(Ease.OutQuad);
	}
}
