/*
 * Asset holding a faction's name, colour name and main, shadow and text colours, with the text
 * colour also given as an RGB hex string.
 */
using UnityEngine;

[System.Serializable]
public class FactionScriptableObject : ScriptableObject {
  public string ColorName;
  public string Name;
  public Color Color = new Color(0, 0, 0, 255);
  public Color ShadowColor = new Color(0, 0, 0, 255);
  public Color TextColor = new Color(0, 0, 0, 255);

  public string TextColorAsHex {
    get {
      return _colorToHex(TextColor);
    }
  }

  /// <summary>
  /// TextColor is converted to Color32, giving 0–255 bytes; each becomes two uppercase hex digits
  /// and alpha is dropped, so pure red yields FF0000.
  /// </summary>
  private string _colorToHex(Color32 color) {
    string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    return hex;
  }
}
