using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The opacity twin of UIScaleTweener: the text starts at StartOpacity, and StartTween fades it to
/// EndOpacity over Speed seconds.
/// </summary>
public class UITextOpacityTweener : MonoBehaviour
{
  public float EndOpacity = 1f;
  public float Speed = 0.25f;
  public float StartOpacity = 0f;

  private Text _text;

  private void Awake()
  {
    _text = GetComponent<Text>();
    var color = _text.color;
    color.a = StartOpacity;
    _text.color = color;
  }

  public void StartTween()
  {
    _text.DOFade(EndOpacity, Speed).SetEase(Ease.InQuad);
  }
}
