/*
 * Switches the controller maps of every Rewired player to one category: "Default" for menus, or
 * gameplay, pause or warmup. SetAllMapsDisabled leaves every map off.
 */
using UnityEngine;
using Rewired;

public class RewiredInputMapsService : MonoBehaviour
{
  public void SetAllMapsToMenu()
  {
    SetMaps("Default");
  }

  public void SetAllMapsToGameplay()
  {
    SetMaps("Gameplay");
  }

  public void SetAllMapsToPause()
  {
    SetMaps("Pause");
  }

  public void SetAllMapsToWarmup()
  {
    SetMaps("Warmup");
  }

  public void SetAllMapsDisabled()
  {
    foreach (var player in ReInput.players.Players) {
      player.controllers.maps.SetAllMapsEnabled(false);
    }
  }

  /**
    * Disables all maps and enables only the maps of the given category.
    */
  private void SetMaps(string newMap)
  {
    foreach (var player in ReInput.players.Players) {
      player.controllers.maps.SetAllMapsEnabled(false);
      // Enabling works per controller type, so maps for mouse, keyboard and joystick all come on;
      // a category name with no maps leaves the player with nothing enabled.
      player.controllers.maps.SetMapsEnabled(true, ControllerType.Mouse, newMap);
      player.controllers.maps.SetMapsEnabled(true, ControllerType.Keyboard, newMap);
      player.controllers.maps.SetMapsEnabled(true, ControllerType.Joystick, newMap);
    }
  }
}
