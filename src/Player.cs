/*
 * Serializable settings for one player slot: ID, bot flag, Rewired player, input device, ship
 * asset and faction asset.
 */
using System;

[Serializable]
public class Player
{
  public enum PlayerIDs
  {
    Player1,
    Player2,
    Player3,
    Player4
  }

  public enum InputDevices
  {
    /// <summary>
    /// PlayerHandler passes this integer to ReInput.players.GetPlayer as the Rewired player id and
    /// skips None (-1).
    /// </summary>
    None = -1,
    KeyboardAndMouse = 0,
    Gamepad1 = 1,
    Gamepad2 = 2,
    Gamepad3 = 3,
    Gamepad4 = 4
  }

  public PlayerIDs ID;
  public bool IsBot;
  public Rewired.Player RewiredPlayer;
  public InputDevices InputDevice;
  public ShipScriptableObject ShipScriptableObject;
  public FactionScriptableObject FactionScriptableObject;
}
