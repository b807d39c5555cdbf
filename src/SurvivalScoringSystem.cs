/*
 * Scores survival mode for the first listed player only. Each bot kill award adds a kill to that
 * player's entry, and each bot destruction records the bot's sprite. The first KillAwardedEvent
 * ends the game by emitting the score list. The listeners are added only in survival mode;
 * otherwise the component disables itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class SurvivalScoringSystem : MonoBehaviour {
    private PlayerHandler _playerHandler;
    private bool _gameFinished;

    public List<Sprite> BotSpriteHistory;
    public List<ScoreData> ScoreList;

    private void Start() {
        _playerHandler = Game.instance.GetComponent<PlayerHandler>();
        BotSpriteHistory = new List<Sprite>();
        _initScoreList();
    }

    private void OnEnable() {
        if (Game.instance.CurrentGameMode == Game.GameMode.Survival) {
            Events.instance.AddListener<BotDestroyedEvent>(HandleOnBotDestroyed);
            Events.instance.AddListener<BotKillAwardedEvent>(HandleOnBotKillAwardedEvent);
            Events.instance.AddListener<KillAwardedEvent>(HandleOnKillAwardedEvent);
        } else {
            enabled = false;
        }
    }

    private void OnDisable() {
        if (Game.instance.CurrentGameMode == Game.GameMode.Survival) {
            Events.instance.RemoveListener<BotDestroyedEvent>(HandleOnBotDestroyed);
            Events.instance.RemoveListener<BotKillAwardedEvent>(HandleOnBotKillAwardedEvent);
            Events.instance.RemoveListener<KillAwardedEvent>(HandleOnKillAwardedEvent);
        }
    }

    private ScoreData _getScoreObj(int playerID) {
        return ScoreList.Find(scoreData => scoreData.PlayerID == playerID);
    }

    private void _initScoreList() {
        ScoreList = new List<ScoreData>(_playerHandler.Players.Count);
        // Only the first player gets an entry, so the list holds one element despite its capacity.
        var player = _playerHandler.Players[0];
        ScoreList.Add(new ScoreData() {
            PlayerID = (int)player.ID,
            Kills = 0,
            Hazards = 0
        });
    }

    private void HandleOnBotDestroyed(BotDestroyedEvent e) {
        BotSpriteHistory.Add(e.Sprite);
    }

    private void HandleOnBotKillAwardedEvent(BotKillAwardedEvent e) {
        // Kills stop counting once the player's death has ended the game.
        if (_gameFinished) {
            return;
        }
        var player = _playerHandler.Players[0];
        var scoreData = _getScoreObj((int)player.ID);
        scoreData.Kills++;
    }

    private void HandleOnKillAwardedEvent(KillAwardedEvent e) {
        // Any player kill award ends survival, and this flag blocks further bot kill credit.
        _gameFinished = true;
        Events.instance.Emit(new SurvivalGameFinishedEvent(ScoreList));
    }
}
