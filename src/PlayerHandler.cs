using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
  public int MaxPlayers;
  public List<Player> Players;
  public List<int> AvailablePlayerIDs;

  private void Awake ()
  {
    // Slots 0 to MaxPlayers-1 start free. IDs of players preset in the inspector are then taken
    // out.
    for (int i = 0; i < MaxPlayers; i++) {
      AvailablePlayerIDs.Add(i);
    }

    // Player IDs can come from the level designer to test the game from within the level design scene
    if (Players.Count > 0) {
      Player player;
      foreach (Player p in Players) {
        player = p;
        AvailablePlayerIDs.Remove(AvailablePlayerIDs.Find(id => id == (int)player.ID));
      }
    }
  }

  private void Start ()
  {
    InitRewiredInput();
  }

  /// <summary>
  /// Binds each player to the Rewired player whose index equals its InputDevice value. The loop
  /// stops at the first player that is already bound, and players set to None stay unbound.
  /// </summary>
  private void InitRewiredInput ()
  {
    foreach (var player in Players) {
      if (player.RewiredPlayer != null) {
        return;
      }

      if (player.InputDevice == Player.InputDevices.None) {
        continue;
      }

      player.RewiredPlayer = Rewired.ReInput.players.GetPlayer((int)player.InputDevice);
    }
  }

  public void DropAllPlayers ()
  {
    foreach (var player in Players) {
      // Freed IDs are appended, so the list no longer follows ID order.
      AvailablePlayerIDs.Add((int)player.ID);
    }

    Players.Clear();
  }

  /// <summary>
  /// Players can drop from the pool while a level is loading.
  /// </summary>
  public void DropPlayer(int playerID)
  {
    // Single throws unless exactly one player has this ID.
    AvailablePlayerIDs.Add(playerID);
    Players.Remove(Players.Single(player => (int)player.ID == playerID));
  }
}
