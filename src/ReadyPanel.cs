/*
 * Shown when a player has chosen a ship. In deathmatch it flashes a waiting label until every
 * joined player is ready, then clears the labels on all ready panels. In survival it plays the
 * camera exit transition and loads the next scene after 1.5 seconds. Escape from the owning
 * player's input sends that player back to ship selection, either cancelling the pending survival
 * load or restarting the waiting flash on every ready panel. The flash is a coroutine that toggles
 * the label every 0.6 seconds and starts itself again.
 */
using System.Collections;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;

public class ReadyPanel : MonoBehaviour {
    
    public ParticleSystem[] ParticleSystems;
    public Image SelectedShipSpriteImage;
    public GameObject SelectableShipHolder;
    
    public GameObject WaitingLabel;

    private Game _game;
    private PlayerPanel _playerPanel;
    private GameObject _letsBattleButton;
    /// <summary>
    /// A single cached WaitForSeconds serves both halves of every flash, so no new one is allocated
    /// per yield.
    /// </summary>
    private WaitForSeconds _readyPanelWaitTime = new WaitForSeconds(0.6f);

    private void Awake() {
        _game = Game.instance;
        _playerPanel = GetComponentInParent<PlayerPanel>();
    }

    private void OnEnable() {
        if (_game.IsDeathmatch()) {
            var players = _game.GetComponent<PlayerHandler>().Players;
            var readyPanels = FindObjectsOfType<ReadyPanel>();
            
            // The label starts flashing first and is stopped just below if the count shows
            // everyone is ready.
            ActivateWaitingLabel();
            
            // Each panel re-checks when it is enabled, so the last player to become ready clears
            // every label.
            if (readyPanels.Count() == players.Count && players.Count > 1) {
                foreach (var readyPanel in readyPanels) {
                    readyPanel.DeactivateWaitingLabel();
                }
            }
        } else if (_game.IsSurvival()) {
            DeactivateWaitingLabel();
            ProCamera2D.Instance.GetComponent<ProCamera2DTransitionsFX>().TransitionExit();
            Invoke("_startSurvivalGame", 1.5f);
        }
    }

    private void Update() {
        // PlayerInput is set by PlayerPanel when the player joins. This Update runs only while the
        // panel is active, which is the Ready state.
        if (_playerPanel.PlayerInput.GetButtonDown("Escape")) {
            BackPlayerOutOfGame();
        }
    }

    private void OnDisable() {
        StopAllCoroutines();
    }

    public void ActivateWaitingLabel() {
        if (WaitingLabel != null) {
            // A Flash already running is stopped first, so a waiting panel runs one loop only.
            StopAllCoroutines();
            StartCoroutine(Flash());
        }
    }

    public void BackPlayerOutOfGame() {
        if (_game.IsSurvival()) {
            ProCamera2D.Instance.GetComponent<ProCamera2DTransitionsFX>().TransitionEnter();
            // Cancels the 1.5 s scene load, so backing out keeps the player on this screen.
            CancelInvoke("_startSurvivalGame");
        } else {
            var readyPanels = FindObjectsOfType<ReadyPanel>();
            
            foreach (var readyPanel in readyPanels) {
                // Once one player leaves Ready, every panel that is still ready goes back to
                // waiting.
                readyPanel.ActivateWaitingLabel();
            }            
        }
        
        _playerPanel.PanelState = PlayerPanel.State.ShipSelect;
        SelectableShipHolder.GetComponent<SelectableShipHolder>().DeselectShip();
    }

    public void DeactivateWaitingLabel() {
        // The flash is stopped before hiding the label; otherwise the running coroutine would show
        // it again.
        StopAllCoroutines();
        if (WaitingLabel != null) {
            WaitingLabel.SetActive(false);
        }
    }

    public void SetupShipConfig(FactionScriptableObject factionScriptableObject, ShipScriptableObject shipScriptableObject) {
        var shipSprite = Faction.GetShipFactionSprite(factionScriptableObject, shipScriptableObject);
        
        SelectedShipSpriteImage.sprite = shipSprite;
        
        // Needs at least two particle systems: the first takes the faction colour and the second
        // takes its shadow colour.
        ParticleSystems[0].startColor = factionScriptableObject.Color;
        ParticleSystems[1].startColor = factionScriptableObject.ShadowColor;
    }

    IEnumerator Flash()
    {
        WaitingLabel.SetActive(true);
        yield return _readyPanelWaitTime;
        WaitingLabel.SetActive(false);
        yield return _readyPanelWaitTime;

        StopCoroutine(Flash());
        StartCoroutine(Flash());
    }

    private void _startSurvivalGame() {
        if (Game.instance.GetComponent<SettingsHandler>().ShowControlsOn) {
            SceneLoaderSystem.LoadScene("DefaultControls");
        } else {
            SceneLoaderSystem.LoadScene("Arena");
        }
    }
}
