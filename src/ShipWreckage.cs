using Braridex;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One piece of a destroyed ship, tinted in the player's colour. After LifeSpan seconds it fades
/// out and removes itself.
/// </summary>
public class ShipWreckage : MonoBehaviour
{
  public float LifeSpan = 4f;
  public float FadeDuration = 1f;

  private SpriteRenderer _spriteRenderer;

  private void Awake()
  {
    _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
  }

  private void OnEnable()
  {
    this.InvokeLater(LifeSpan, () => {
      _spriteRenderer.DOFade(0, FadeDuration).OnComplete(() => gameObject.Recycle());
    });
  }

  public void SetColor(Color color)
  {
    _spriteRenderer.color = color;
  }
}
