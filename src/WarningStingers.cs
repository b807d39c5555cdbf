/*
 * Plays an intro stinger and then loads NextScene. Mouse or any Rewired button input is accepted
 * after one second; without input the transition starts by itself after 14.7 seconds when a top
 * border is assigned, or 7 seconds otherwise. The transition raises four camera effects, and in
 * the bordered variant it also slides the borders out, scales the text up and plays the boost clip
 * before scheduling the load.
 */
using UnityEngine;
using DG.Tweening;
using Braridex;

public class WarningStingers : MonoBehaviour {
  public string NextScene;

  public AudioClip BoostImpulseClip;

  public GameObject TopBorder;
  public GameObject BottomBorder;

  public GameObject TextObjects;

  public StingersBloomCameraEffect StingersBloomCameraEffect;
  public StingersBlurCameraEffect StingersBlurCameraEffect;
  public StingersChromaticAberrationCameraEffect StingersChromaticAberrationCameraEffect;
  public StingersCRTCameraEffect StingersCRTCameraEffect;

  private bool _canMoveToNextScene;

  public void OnEnable() {
    // Both calls name their methods by string, so renaming either private method stops them
    // without a compile error.
    Invoke("_allowToContinue", 1);
    Invoke("_transitionToNextScene", _moveToNextSceneAfterSeconds());
  }

  private float _moveToNextSceneAfterSeconds() {
    // Only TopBorder's presence marks this variant; BottomBorder and TextObjects are then used
    // without a check.
    if (_isWarningStinger()) {
      return 14.7f;
    }

    return 7;
  }

  public void Update() {
    if (_canMoveToNextScene) {
      _pollForInput();
    }
  }

  private void _allowToContinue() {
    _canMoveToNextScene = true;
  }

  private bool _isWarningStinger() {
    if (TopBorder != null) {
      return true;
    }

    return false;
  }

  private void _moveToNextScene() {
    // The load is scheduled through InvokeLater with a 0.45-second delay rather than run at once.
    this.InvokeLater(0.45f, () => {
      SceneLoaderSystem.LoadScene(NextScene);
    });
  }

  private void _pollForInput() {
    // The mouse is checked first, and each path returns after starting a single transition.
    if (Input.GetMouseButtonDown(0)) {
      _transitionToNextScene();
      return;
    }

    foreach (Rewired.Player rePlayer in Rewired.ReInput.players.Players) {
      if (rePlayer.GetAnyButtonDown()) {
        _transitionToNextScene();
        return;
      }
    }
  }

  private void _transitionToNextScene() {
    // Clearing the flag stops polling, so later input cannot start the transition again, and the
    // timed call is cancelled for the same reason.
    _canMoveToNextScene = false;
    CancelInvoke("_transitionToNextScene");

    StingersBloomCameraEffect.UpBloom();
    StingersBlurCameraEffect.RaiseBlur();
    StingersChromaticAberrationCameraEffect.UpChromaticAberration();
    StingersCRTCameraEffect.DropMasks();

    if (_isWarningStinger()) {
      // The borders move to world x of +800 and -800 and the text grows to 70 times on x and y
      // over one second; only the text tween's completion goes on to load the scene.
      TopBorder.transform.DOMove(new Vector3(800, 0, 0), 1f).SetEase(Ease.InQuad);
      BottomBorder.transform.DOMove(new Vector3(-800, 0, 0), 1f).SetEase(Ease.InQuad);
      TextObjects.transform.DOScale(new Vector3(70, 70, 1), 1f).SetEase(Ease.InCubic).OnComplete(() => {
        _moveToNextScene();
      });

      AudioHandler.PlayClip(BoostImpulseClip, 0.1f);
    } else {
      _moveToNextScene();
    }
  }
}
