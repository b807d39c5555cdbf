/*
 * Switches the material on a ship's sprite renderer between the default material with the ship's
 * normal map, white or red opaque, and an outline material. While outline mode is on, the outline
 * size animates every frame. At Start it sets the faction-specific ship sprite and tints the
 * sibling "Aimer" sprite with the faction color. Disabling restores the default material.
 */
using UnityEngine;

public class ShipSpriteBehaviour : MonoBehaviour
{
	public Material DefaultMaterial;
	public Material WhiteOpaqueMaterial;
	public Material RedOpaqueMaterial;
	public Material SpriteOutlineMaterial;

	FactionScriptableObject _factionScriptableObject;
	ShipBehaviour _shipBehaviour;
	SpriteRenderer _spriteRenderer;
	Material _defaultMaterial;
	int _frames = 0;
	bool _outline = false;

	void Awake()
	{
		_shipBehaviour = GetComponentInParent<ShipBehaviour>();
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Start()
	{
		var sprite = Faction.GetShipFactionSprite(_shipBehaviour.FactionScriptableObject, _shipBehaviour.ShipScriptableObject);
		_spriteRenderer.sprite = sprite;
		var aimerSpriteRenderer = transform.parent.Find("Aimer").GetComponent<SpriteRenderer>();
		aimerSpriteRenderer.color = _shipBehaviour.FactionScriptableObject.Color;
	}

	void OnDisable()
	{
		SetMaterialDefault();
	}

	void Update()
	{
		_animateSpriteOutline();
	}

	public void ChangeOutlineSize(float newOutlineSize)
	{
		// A property block sets values for this renderer only and leaves the shared material
		// unchanged.
		MaterialPropertyBlock properties = new MaterialPropertyBlock();
		_spriteRenderer.GetPropertyBlock(properties);
		properties.SetFloat("_OutlineSize", newOutlineSize);
		_spriteRenderer.SetPropertyBlock(properties);
	}

	public void SetMaterialSpriteOutline()
	{
		// Reset to the default material first
		SetMaterialDefault();
		// Then switch the material
		_spriteRenderer.material = SpriteOutlineMaterial;
		MaterialPropertyBlock properties = new MaterialPropertyBlock();
		_spriteRenderer.GetPropertyBlock(properties);
		// Turns the outline on in opaque white through a property block on the new material.
		properties.SetFloat("_Outline", 1.0f);
		properties.SetColor("_OutlineColor", new Color(1, 1, 1, 1));
		_spriteRenderer.SetPropertyBlock(properties);
		_outline = true;
	}
	
	public void SetMaterialWhiteOpaque()
	{
		_spriteRenderer.material = WhiteOpaqueMaterial;
		_outline = false;
	}

	public void SetMaterialRedOpaque()
	{
		_spriteRenderer.material = RedOpaqueMaterial;
		_outline = false;
	}

	public void SetMaterialDefault()
	{
		// Reading .material gives this renderer its own material copy, which gets the ship's
		// normal map. The copy is made once and reused, so repeated calls make no new ones.
		if (_defaultMaterial == null)
		{
			_spriteRenderer.material = DefaultMaterial;
			_defaultMaterial = _spriteRenderer.material;
			_defaultMaterial.SetTexture("_BumpMap", _shipBehaviour.ShipScriptableObject.NormalMap);
		}
		_spriteRenderer.material = _defaultMaterial;
		_outline = false;
	}

	void _animateSpriteOutline() { 
		if (!_outline) { return; }
		_frames++;
		// The frame count mod 6 cycles the outline size through 0, 1, 2, 3, 4, 5 and back to 0.
		ChangeOutlineSize(_frames % 6);
	}
}
