/*
 * Controls one player's slot on the player-select screen, moving it through the NotJoined,
 * ShipSelect and Ready states. Setting PanelState drives the view: the setter calls
 * PanelStatePropertyChanged, which hides all three sub-panels and then shows the one for the new
 * state and adjusts the background colours. Enabling the slot resets it to NotJoined and
 * subscribes it to PlayerJoinedEvent. A join event with a matching ID moves the slot to ShipSelect
 * and binds its Rewired input. Awake captures the original background colours so later states can
 * restore them.
 */
using System;
using System.Linq;
using DG.Tweening;
using Braridex;
using Braridex.Helpers;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerPanel : MonoBehaviour {
    public int PlayerPanelID;
    public Text PlayerLabel;
    public Rewired.Player PlayerInput;
    
    public Image PlayerPanelBackground;
    public Image ReadyPanelBackground;
    public GameObject JoinPanel;
    public GameObject ShipSelectPanel;
    public GameObject ReadyPanel;
    
    private Color _originalPlayerPanelBackgroundColor;
    private Color _originalReadyPanelBackgroundColor;
    
    public enum State {
        NotJoined,
        ShipSelect, 
        Ready
    }
    private State _panelState;

    /// <summary>
    /// The setter re-applies the view on every assignment, even when the value is unchanged.
    /// </summary>
    public State PanelState {
        get => _panelState;
        set {
            _panelState = value;
            PanelStatePropertyChanged(_panelState);
        }
    }
    
    private void Awake() {
        // Awake runs before OnEnable, so these originals are stored before the NotJoined reset
        // uses them.
        _originalPlayerPanelBackgroundColor = PlayerPanelBackground.color;
        _originalReadyPanelBackgroundColor = ReadyPanelBackground.color;
    }
    
    private void OnEnable() {
        PanelState = State.NotJoined;
        Events.instance.AddListener<PlayerJoinedEvent>(HandleOnPlayerJoined);
    }
    
    private void OnDisable() {
        Events.instance.RemoveListener<PlayerJoinedEvent>(HandleOnPlayerJoined);
    }
    
    public void SetPlayerPanelID(int id) {
        PlayerPanelID = id;

        if (PlayerLabel) {
            // The label is one-based: an id of 0 shows "PLAYER 1".
            PlayerLabel.text = "PLAYER " + (PlayerPanelID + 1);
        }
    }

    private void HandleOnPlayerJoined(PlayerJoinedEvent e) {
        // Every panel receives every join event, and only the panel whose ID matches reacts.
        if (e.PlayerID == PlayerPanelID) {
            PanelState = State.ShipSelect;
            // Single throws unless exactly one Player has this ID, so player IDs in PlayerHandler
            // must be unique.
            PlayerInput = Game.instance.GetComponent<PlayerHandler>().Players.Single(player => (int) player.ID == e.PlayerID).RewiredPlayer;
        }
    }

    public void PanelStatePropertyChanged(State panelState) {
        // All sub-panels are hidden first, so only the panel for the new state is left visible.
        JoinPanel.SetActive(false);
        ShipSelectPanel.SetActive(false);
        ReadyPanel.SetActive(false);

        switch (panelState) {
            case State.NotJoined:
                _resetPlayerPanelBackgroundColor();
                _resetReadyPanelBackgroundColor();
                JoinPanel.SetActive(true);
                break;
            case State.ShipSelect:
                // This undoes any tint applied by SetReadyPanelBackgroundColor when a player comes
                // back from Ready.
                _resetReadyPanelBackgroundColor();
                _obscurePlayerPanelBackground();
                _selectShipButtonInUI();
                ShipSelectPanel.SetActive(true);
                break;
            case State.Ready:
                _obscurePlayerPanelBackground();
                ReadyPanel.SetActive(true);
                break;
        }
    }
    
    public void ShakeOnDisabled() {
        // The panel shakes for 0.8 s and then tweens back to local (0,0) over 0.2 s, so it always
        // settles at the origin.
        transform.DOShakePosition(0.8f, 10f, 8, 45, true)
            .OnComplete(() => {
                transform.DOLocalMove(new Vector2(0, 0), 0.2f, true);
            });
    }

    public void AssignShipConfig(FactionScriptableObject factionScriptableObject, ShipScriptableObject shipScriptableObject) {
        var readyPanelObject = ReadyPanel.GetComponent<ReadyPanel>();
        
        // If the Ready panel has no ReadyPanel component, nothing is configured.
        if (readyPanelObject != null) {
            readyPanelObject.SetupShipConfig(factionScriptableObject, shipScriptableObject);
        }
    }

    public void SetReadyPanelBackgroundColor(Color color) {
        // Only the hue comes from the caller; the alpha is always forced to 0.2.
        color.a = 0.2f;
        ReadyPanelBackground.color = color;
    }
    
    private void _obscurePlayerPanelBackground() {
        Color color = _originalPlayerPanelBackgroundColor;
        // The original hue is kept at alpha 0.02, leaving the background nearly transparent.
        color.a = 0.02f;
        PlayerPanelBackground.color = color;
    }
    
    private void _resetPlayerPanelBackgroundColor() {
        PlayerPanelBackground.color = _originalPlayerPanelBackgroundColor;
    }
    
    private void _resetReadyPanelBackgroundColor() {
        ReadyPanelBackground.color = _originalReadyPanelBackgroundColor;
    }
    
    private void _selectShipButtonInUI() {
        // This path must match the prefab hierarchy, because Transform.Find returns null when no
        // child matches.
        var selectShipButton = ShipSelectPanel.transform.Find("Ship Select Controls/Select Ship Button").gameObject;
        
        UI.ShowAndSelect(selectShipButton);
    }
}
