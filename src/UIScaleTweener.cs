/*
 * Starts its RectTransform at a large scale when Start runs and, on StartTween, eases it down to
 * EndScale; Speed is the tween's duration in seconds.
 */
using UnityEngine;

using DG.Tweening;

public class UIScaleTweener : MonoBehaviour
{

    private RectTransform _rectTransform;

    public Vector3 EndScale = new Vector3(1, 1, 1);
    public float Speed = 0.25f;
    public Vector3 StartScale = new Vector3(12, 12, 1);

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        _rectTransform.localScale = StartScale;
    }

    public void StartTween()
    {
        DOTween.To(()=> _rectTransform.localScale , x => _rectTransform.localScale = x, EndScale, Speed).SetEase(Ease.InQuad);
    }
}
