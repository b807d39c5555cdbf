/*
 * Shows the combined score of this ship's faction on a text element for five seconds after a kills
 * event names a player of that faction. Start caches the parent ship, its faction, the game's
 * PlayerHandler and the scene object named "Scoring System". OnEnable subscribes to the event and
 * hides the text. The handler finds the faction of the event's player, and ShowUIText recalculates
 * the total and restarts the hide timer.
 */
using Braridex;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class KillsUIBehaviour : MonoBehaviour {
    private ShipBehaviour _shipBehaviour;
    private int _playerID;
    private FactionScriptableObject _factionObject;
    private PlayerHandler _playerHandler;
    private GameObject _scoringSystem;
    private WaitForSeconds _hideKillsWaitTime = new WaitForSeconds(5f);

    public Text KillsUIText;

    private void Start() {
        _shipBehaviour = GetComponentInParent<ShipBehaviour>();
        _playerID = _shipBehaviour.PlayerID;
        _factionObject = GetComponentInParent<ShipBehaviour>().FactionScriptableObject;
        _playerHandler = Game.instance.GetComponent<PlayerHandler>();
        _scoringSystem = GameObject.Find("Scoring System");
    }

    private void OnEnable() {
        Events.instance.AddListener<PlayerShowKillsEvent>(HandleOnPlayerShowKillsEvent);
        KillsUIText.enabled = false;
    }

    private void OnDisable() {
        Events.instance.RemoveListener<PlayerShowKillsEvent>(HandleOnPlayerShowKillsEvent);
        StopAllCoroutines();
    }

    private IEnumerator HideUI() {
        yield return _hideKillsWaitTime;
        KillsUIText.enabled = false;
    }

    public void ShowUIText() {
        UpdateScoreText();
        // Stopping earlier coroutines first means a previous hide timer cannot hide the text
        // early, so each new event gives a full five seconds.
        StopAllCoroutines();
        KillsUIText.enabled = true;
        StartCoroutine(HideUI());
    }

    public void UpdateScoreText() {
        var count = 0;
        // Factions are matched by Name, so two faction objects with the same name count as one
        // team. For example, two allies whose ScoreList entries are 3 and 2 give the text "5".
        foreach (var player in _playerHandler.Players) {
            if (player.FactionScriptableObject.Name == _factionObject.Name) {
                foreach (var score in _scoringSystem.GetComponent<DeathmatchScoringSystem>().ScoreList) {
                    if (score.PlayerID == (int)player.ID) {
                        count += score.Score;
                    }
                }
            }
        }
        KillsUIText.text = count.ToString();
    }

    // Event Events
    private void HandleOnPlayerShowKillsEvent(PlayerShowKillsEvent e) {
        // The first value comes from indexing Players by e.PlayerID. The loop then replaces it
        // with the faction of any player whose ID equals e.PlayerID, and the last match wins.
        var faction = _playerHandler.Players[e.PlayerID].FactionScriptableObject.Name;
        foreach (var player in _playerHandler.Players.Where(player => (int)player.ID == e.PlayerID)) {
            faction = player.FactionScriptableObject.Name;
        }

        if (_factionObject.Name == faction) {
            ShowUIText();
        }
    }
}
