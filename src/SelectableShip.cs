/*
 * Shows one pickable ship. InitSelectableShip fills in the background, sprite and name from its
 * ShipScriptableObject, and the sprite is greyed out while IsAvailable is false. Its appearance is
 * refreshed on every enable, and Reset makes the ship available again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectableShip : MonoBehaviour {
    
    public ShipScriptableObject ShipScriptableObject;
    public Image Background;
    public Image ShipSprite;
    public Text NameText;
    public bool IsAvailable = true;
    
    private float _backgroundAlpha = 0.85f;

    private void OnEnable() {
        ToggleShipAppearance();
    }

    public void InitSelectableShip() {
        Color backgroundColor = ShipScriptableObject.ShadowColor;
        // The background uses the ship's shadow colour at 0.85 alpha.
        backgroundColor.a = _backgroundAlpha;
        Background.color = backgroundColor;

        ShipSprite.sprite = ShipScriptableObject.Sprite;
        NameText.text = ShipScriptableObject.Name;
    }

    public void ToggleShipAppearance() {
        if (IsAvailable) {
            ShipSprite.color = Color.white;
        } else {
            ShipSprite.color = new Color(.2f, .2f, .2f, 1f);
        }
    }

    /// <summary>
    /// Unity also calls Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset() {
        IsAvailable = true;
        ShipSprite.color = Color.white;
    }
}
