using System.Collections;
using UnityEngine;

/// <summary>
/// Hit flash: the sprite shows white for FlashDuration, then its own material again. A new flash
/// restarts the timer, and a pooled sprite is reset when it is put away.
/// </summary>
public class SpriteFlash : MonoBehaviour
{
  public Material WhiteOpaqueMaterial;
  public float FlashDuration = 0.1f;

  private Material _defaultMaterial;
  private Coroutine _flashCoroutine;
  private SpriteRenderer _spriteRenderer;

  private void Awake()
  {
    _spriteRenderer = GetComponent<SpriteRenderer>();
    _defaultMaterial = _spriteRenderer.material;
  }

  private void OnDisable()
  {
    _spriteRenderer.material = _defaultMaterial;
  }

  public void Flash()
  {
    if (_flashCoroutine != null) {
      StopCoroutine(_flashCoroutine);
    }
    _flashCoroutine = StartCoroutine(_flash());
  }

  private IEnumerator _flash()
  {
    _spriteRenderer.material = WhiteOpaqueMaterial;
    yield return new WaitForSeconds(FlashDuration);
    _spriteRenderer.material = _defaultMaterial;
  }
}
