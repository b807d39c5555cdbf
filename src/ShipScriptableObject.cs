/*
 * Asset describing a ship: name, main and shadow colours, default faction, normal map, six
 * colour-variant sprites plus a general sprite and an enemy sprite.
 */
using UnityEngine;

[System.Serializable]
public class ShipScriptableObject : ScriptableObject {
  public Sprite BlueSprite;
  public Sprite CyanSprite;
  public Sprite GreenSprite;
  public Sprite PurpleSprite;
  public Sprite RedSprite;
  public Sprite YellowSprite;
  public Sprite Sprite;
  public Sprite EnemySprite;
  public Texture NormalMap;

  public FactionScriptableObject DefaultFaction;

  public string Name;
  public Color Color = new Color(0, 0, 0, 255);
  public Color ShadowColor = new Color(0, 0, 0, 255);
}
