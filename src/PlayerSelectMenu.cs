/*
 * Runs the join-and-ready phase of local multiplayer. Enabling it drops all players. Each frame it
 * lets any Rewired player join with Accept (player 0 can also use a left click), lets devices that
 * have not joined return to the main menu with Escape, and checks whether everyone is ready. When
 * every joined player has an active ReadyPanel and there are at least two players, it disables all
 * input maps and sets the game mode. A shared faction gives TeamDeathmatch, otherwise Deathmatch.
 * After two seconds it swaps to the game-mode menu. Each join takes the lowest free ID and
 * announces it with PlayerJoinedEvent.
 */
using System.Collections.Generic;
using System.Linq;
using Braridex;
using Braridex.Helpers;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerSelectMenu : MonoBehaviour {
    
    public GameObject Background;
    public GameObject GameModeSelectMenu;
    public GameObject MainMenu;
    public GameObject Title;

    private bool _playersAreReady;
    private PlayerHandler _playerHandler;
    private RewiredInputMapsService _rewiredInputMapsService;
    
    private void Awake() {
        _playerHandler = Game.instance.GetComponent<PlayerHandler>();
    }

    private void OnEnable() {
        Game.instance.GetComponent<PlayerHandler>().DropAllPlayers();
        _rewiredInputMapsService = FindObjectOfType(typeof(RewiredInputMapsService)) as RewiredInputMapsService;
        // This is cleared on each enable, so the readiness check runs again after returning to
        // this menu.
        _playersAreReady = false;
    }

    private void Update() {
        Poll2ndPlayerTestFromKeyboard();
        PollPlayersToJoinGame();
        PollPlayersToGoBackToMenu();
        
        if (!_playersAreReady) {
            PollForAllPlayersReady();
        }
    }

    private void PollForAllPlayersReady() {
        var players = Game.instance.GetComponent<PlayerHandler>().Players;
        // FindObjectsOfType returns only active objects, so this counts the panels currently
        // showing their Ready view.
        var readyPanels = FindObjectsOfType<ReadyPanel>();

        // A lone ready player never advances: one player with one ready panel fails the
        // players.Count > 1 test.
        if (readyPanels.Count() == players.Count && players.Count > 1) {
            // This guard makes the map disabling, the two-second move and the mode choice happen
            // once per readiness.
            if (!_playersAreReady) {
                _rewiredInputMapsService.SetAllMapsDisabled();
                
                this.InvokeLater(2f, () => _moveToGameModeSelect() );
                
                if (_multiplePlayersOnSameTeam()) {
                    Game.instance.CurrentGameMode = Game.GameMode.TeamDeathmatch;                    
                } else {
                    Game.instance.CurrentGameMode = Game.GameMode.Deathmatch;
                }
            }

            _playersAreReady = true;

            foreach (var readyPanel in readyPanels) {
                readyPanel.DeactivateWaitingLabel();
            }
        }
    }
    
    /// <summary>
    /// Compares each player's faction asset with those already seen. For example, factions A, B, A
    /// return true at the third player; A, B, C return false.
    /// </summary>
    private bool _multiplePlayersOnSameTeam() {
        var existingFactions = new List<FactionScriptableObject>();

        foreach (var player in _playerHandler.Players) {
            foreach (var faction in existingFactions) {
                if (faction == player.FactionScriptableObject) {
                    return true;
                }
            }
            
            existingFactions.Add(player.FactionScriptableObject);
        }
        
        return false;
    }

    private void _moveToGameModeSelect() {
        UI.Hide(gameObject);
        UI.ShowAndSelect(GameModeSelectMenu);
    }

    private void Poll2ndPlayerTestFromKeyboard() {
        foreach (var rewiredPlayer in ReInput.players.Players) {
            // Test hook: when player 0 presses this action, Rewired player 1 joins as if it had
            // pressed Accept.
            if (rewiredPlayer.id == 0 && rewiredPlayer.GetButtonDown("Accept2ndPlayerForTesting")) {
                _doAddPlayer(ReInput.players.Players[1]);
            }
        }
    }
    
    private void PollPlayersToJoinGame() {
        foreach (var rewiredPlayer in ReInput.players.Players) {
            if (rewiredPlayer.GetButtonDown("Accept") || (rewiredPlayer.id == 0 && Input.GetMouseButtonDown(0))) {
                _doAddPlayer(rewiredPlayer);
            }
        }
    }

    private void _doAddPlayer(Rewired.Player rewiredPlayer) {
        // A device that already owns a Player is ignored, so repeated presses add no duplicates.
        // The Rewired player id doubles as the InputDevices value.
        if (_playerHandler.Players.Any() && _playerHandler.Players.Exists(player => player.InputDevice == (Player.InputDevices) rewiredPlayer.id)) {
            return;
        }

        // Sorting first makes the new player take the lowest free ID. For example, free IDs [3, 1]
        // sort to [1, 3], so the player gets ID 1. First throws if no IDs remain.
        _playerHandler.AvailablePlayerIDs.Sort();
        _playerHandler.Players.Add(new Player {
            ID = (Player.PlayerIDs) _playerHandler.AvailablePlayerIDs.First(),
            RewiredPlayer = rewiredPlayer,
            InputDevice = (Player.InputDevices) rewiredPlayer.id
        });

        // The emit runs before RemoveAt, so First() still returns the ID just assigned and the
        // event carries it.
        Events.instance.Emit(new PlayerJoinedEvent(_playerHandler.AvailablePlayerIDs.First()));

        _playerHandler.AvailablePlayerIDs.RemoveAt(0);
    }

    private void PollPlayersToGoBackToMenu() {
        // Starts with every Rewired player and removes those whose device has joined, so only
        // devices that have not joined can leave the menu with Escape.
        var rewiredPlayersToPoll = new List<Rewired.Player>();
        rewiredPlayersToPoll.AddRange(ReInput.players.Players);
        
        foreach (var rewiredPlayer in ReInput.players.Players) {
            foreach (var gamePlayer in _playerHandler.Players) {
                if (gamePlayer.InputDevice == (Player.InputDevices)rewiredPlayer.id) {
                    rewiredPlayersToPoll.Remove(rewiredPlayer);
                }
            }
        }

        foreach (var rewiredPlayer in rewiredPlayersToPoll) {
            if (rewiredPlayer.GetButtonDown("Escape")) {
                UI.Hide(gameObject);
                UI.Show(Title);
                UI.ShowAndSelect(MainMenu);
            }
        }
    }
}
