using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The ship cards of one player panel, shown one at a time. The panel's player steps through them
/// with Move Horizontal, confirms one with Accept, or leaves the game with Escape. A ship that
/// another player has confirmed is unavailable and cannot be picked.
/// </summary>
public class SelectableShipHolder : MonoBehaviour
{
  public List<SelectableShip> SelectableShips = new List<SelectableShip>();

  private int _currentShipIndex;
  private bool _moveHeld;
  private PlayerHandler _playerHandler;
  private PlayerPanel _playerPanel;
  private bool _skipInput;

  private void Awake()
  {
    _playerHandler = Game.instance.GetComponent<PlayerHandler>();
    _playerPanel = GetComponentInParent<PlayerPanel>();
    foreach (var selectableShip in SelectableShips) {
      selectableShip.InitSelectableShip();
    }
  }

  private void OnEnable()
  {
    // The press that brought the panel into ship select is not read again.
    _skipInput = true;
    _showCurrentShip();
  }

  /// <summary>
  /// Input is read after every Update, so PlayerSelectMenu has already polled this frame: a player
  /// leaving here does not also count as an unjoined device pressing Escape.
  /// </summary>
  private void LateUpdate()
  {
    if (_skipInput) {
      _skipInput = false;
      return;
    }

    var playerInput = _playerPanel.PlayerInput;
    var move = playerInput.GetAxis("Move Horizontal");
    if (move > -0.5f && move < 0.5f) {
      _moveHeld = false;
    } else if (!_moveHeld) {
      _moveHeld = true;
      var step = move > 0 ? 1 : SelectableShips.Count - 1;
      _currentShipIndex = (_currentShipIndex + step) % SelectableShips.Count;
      _showCurrentShip();
    }

    if (playerInput.GetButtonDown("Accept")) {
      _selectCurrentShip();
    } else if (playerInput.GetButtonDown("Escape")) {
      _playerPanel.PanelState = PlayerPanel.State.NotJoined;
      _playerHandler.DropPlayer(_playerPanel.PlayerPanelID);
    }
  }

  public void DeselectShip()
  {
    var player = _player();
    player.ShipScriptableObject = null;
    player.FactionScriptableObject = null;
    _refreshShipSelectPanels();
  }

  private void _selectCurrentShip()
  {
    var selectableShip = SelectableShips[_currentShipIndex];
    if (!selectableShip.IsAvailable) {
      _playerPanel.ShakeOnDisabled();
      return;
    }

    var player = _player();
    player.ShipScriptableObject = selectableShip.ShipScriptableObject;
    player.FactionScriptableObject = selectableShip.ShipScriptableObject.DefaultFaction;
    _refreshShipSelectPanels();

    _playerPanel.AssignShipConfig(player.FactionScriptableObject, player.ShipScriptableObject);
    _playerPanel.SetReadyPanelBackgroundColor(player.FactionScriptableObject.Color);
    _playerPanel.PanelState = PlayerPanel.State.Ready;
  }

  /// <summary>
  /// Panels in ship select update now; the others update when they enter it.
  /// </summary>
  private void _refreshShipSelectPanels()
  {
    foreach (var selectableShipHolder in FindObjectsOfType<SelectableShipHolder>()) {
      selectableShipHolder._showCurrentShip();
    }
  }

  private void _showCurrentShip()
  {
    for (int i = 0; i < SelectableShips.Count; i++) {
      var selectableShip = SelectableShips[i];
      selectableShip.IsAvailable = !_isTakenByAnotherPlayer(selectableShip.ShipScriptableObject);
      selectableShip.gameObject.SetActive(i == _currentShipIndex);
      selectableShip.ToggleShipAppearance();
    }
  }

  private bool _isTakenByAnotherPlayer(ShipScriptableObject shipScriptableObject)
  {
    return _playerHandler.Players.Any(player => (int)player.ID != _playerPanel.PlayerPanelID && player.ShipScriptableObject == shipScriptableObject);
  }

  private Player _player()
  {
    return _playerHandler.Players.Single(player => (int)player.ID == _playerPanel.PlayerPanelID);
  }
}
