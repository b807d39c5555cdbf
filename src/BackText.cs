/*
 * Each time the object is enabled, fades its text in from clear over three seconds and moves it
 * back and forth forever between its starting height and local Y of -220.
 */
using UnityEngine;
using DG.Tweening;

public class BackText : MonoBehaviour {
  private UnityEngine.UI.Text _textUI;

  private void Awake() {
    _textUI = GetComponent<UnityEngine.UI.Text>();
  }

  private void OnEnable() {
    _textUI.DOColor(Color.clear, 3F).From();
    transform.DOLocalMoveY(-220F, 2f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
  }
}
