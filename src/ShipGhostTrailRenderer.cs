/*
 * A single fading ghost of a ship sprite. Enabling hides it and sets its alpha to 0.4, and Init
 * gives it the sprite plus a small random offset and scale. Show reveals it and fades it to zero
 * over 0.3 s, then destroys the object.
 */
using UnityEngine;
using DG.Tweening;

public class ShipGhostTrailRenderer : MonoBehaviour
{
	public SpriteRenderer SpriteRenderer;
	
	Color _originalSpriteColor;
	float _alpha = 0.4f;

	void OnEnable()
	{
		SpriteRenderer.enabled = false;
		_originalSpriteColor = SpriteRenderer.color;
		_originalSpriteColor.a = _alpha;
		SpriteRenderer.color = _originalSpriteColor;
	}

	public void Init(Sprite shipSprite)
	{
		SpriteRenderer.sprite = shipSprite;
		// Integer Random.Range excludes its upper bound, so each axis offset is -1 or 0.
		var randomOffset = new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0.0f);
		transform.position += randomOffset;
		var randomScale = Random.Range(0.95f, 1.05f);
		transform.localScale = new Vector3(transform.localScale.x * randomScale, transform.localScale.y * randomScale, transform.localScale.z);
	}

	public void Show()
	{
		SpriteRenderer.enabled = true;
		_hideGhost();
	}

	void _hideGhost()
	{
		SpriteRenderer.DOFade(0.0f, 0.3f).SetEase(Ease.OutQuint).OnComplete(() =>
		{
			Destroy(gameObject);
		});
	}
}
