/*
 * Picks a ship's sprite for the faction's color name. "Gold" maps to EnemySprite, the six other
 * listed colors map to their own sprite fields, and any other name falls back to Sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Faction
{
  private static Dictionary<string, int> _timesShuffleHasEverBeingCalled;

  public static Sprite GetShipFactionSprite (FactionScriptableObject factionScriptableObject, ShipScriptableObject shipScriptableObject)
  {
    // A switch on a null string goes to default, so a faction without a color name gets the plain
    // Sprite.
    switch (factionScriptableObject.ColorName) {
      case "Gold":
        return shipScriptableObject.EnemySprite;
      case "Blue":
        return shipScriptableObject.BlueSprite;
      case "Cyan":
        return shipScriptableObject.CyanSprite;
      case "Green":
        return shipScriptableObject.GreenSprite;
      case "Purple":
        return shipScriptableObject.PurpleSprite;
      case "Red":
        return shipScriptableObject.RedSprite;
      case "Yellow":
        return shipScriptableObject.YellowSprite;
      default:
        return shipScriptableObject.Sprite;
    }
  }
}
