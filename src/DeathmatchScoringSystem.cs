/*
 * Keeps deathmatch and team deathmatch scores: one score entry per player, a total per faction
 * name, and per-player sprite lists of kills and hazard deaths. Awake builds these from
 * PlayerHandler's players and sets the target score. The component listens for KillAwardedEvent
 * only in deathmatch modes and disables itself otherwise. Each kill event updates Kills or
 * Hazards, emits the destroyer's new score and checks for a win or a sudden-death warning; once a
 * win is emitted, later events are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeathmatchScoringSystem : MonoBehaviour {
    private Game _game;
    private bool _gameWon;
    private PlayerHandler _playerHandler;
    private List<int> _teammateIDs = new List<int>();
    /// <summary>
    /// Maps faction name to summed player score. It is rebuilt from ScoreList on every team
    /// deathmatch kill rather than updated step by step.
    /// </summary>
    private Dictionary<string, int> _teamScores = new Dictionary<string, int>();

    public Dictionary<string, int> TeamScores {
        get { return _teamScores; }
    }

    public List<ScoreData> ScoreList;
    public int ScoreNeededToWin;
    /// <summary>
    /// Indexed by player ID, with four lists made in _initSpriteLists, so IDs must fall in 0 to 3.
    /// </summary>
    public List<List<Sprite>> HazardSpriteHistory;
    public List<List<Sprite>> KillSpriteHistory;

    private void Awake() {
        _game = Game.instance;
        _playerHandler = _game.GetComponent<PlayerHandler>();
        _initScoreList();
        _initTeamScoresDictionary();
        _initSpriteLists();
        _assignScoreNeededToWin();
    }

    private void OnEnable() {
        if (Game.instance.IsDeathmatch()) {
            Events.instance.AddListener<KillAwardedEvent>(HandleOnKillAwardedEvent);
        } else {
            enabled = false;
        }
    }

    private void OnDisable() {
        if (Game.instance.IsDeathmatch()) {
            Events.instance.RemoveListener<KillAwardedEvent>(HandleOnKillAwardedEvent);
        }
    }

    public FactionScriptableObject GetHighestTeamFactionScriptableObject() {
        // Ties go to the faction added first, because OrderByDescending is stable. When several
        // players share that faction, the last matching player's object is returned.
        var topTeam = _teamScores.OrderByDescending(x => x.Value).First().Key;
        FactionScriptableObject facScrObj = null;
        foreach (var player in _playerHandler.Players) {
            if (player.FactionScriptableObject.Name == topTeam) {
                facScrObj = player.FactionScriptableObject;
            }
        }
        return facScrObj;
    }

    public int GetHighestTeamScore() {
        return _teamScores.OrderByDescending(x => x.Value).First().Value;
    }

    public ScoreData GetLeaderScoreData() {
        var topScorer = ScoreList.OrderByDescending(x => x.Score).First();
        return topScorer;
    }

    public string GetLeadingFactionName() {
        var teamScore = GetHighestTeamScore();
        // Half the target, rounded up: a target of 5 needs 3, so no faction is named as leader
        // early in the match.
        var minScoreNeeded = Mathf.Ceil(ScoreNeededToWin / 2f);
        if (teamScore >= minScoreNeeded) {
            return GetHighestTeamFactionScriptableObject().Name;
        }
        return null;
    }

    public int GetLeadersPlayerID() {
        var leaderScoreData = GetLeaderScoreData();
        var minScoreNeeded = Mathf.Ceil(ScoreNeededToWin / 2f);
        if (leaderScoreData.Score >= minScoreNeeded) {
            return leaderScoreData.PlayerID;
        }
        // -1 means no player has reached half the target yet.
        return -1;
    }

    public bool IsPlayerAboutToWin(int playerID) {
        var gameInst = Game.instance;
        if (gameInst.CurrentGameMode == Game.GameMode.Survival) {
            return false;
        }

        var scoreData = _getScoreObj(playerID);
        var scoreRemaining = ScoreNeededToWin - scoreData.Score;
        // True only with exactly one point left. Survival mode never reports this.
        return scoreRemaining == 1;
    }

    private void _assignScoreNeededToWin() {
        // In the editor the target is fixed at 3, whatever the player count.
        if (Application.isEditor) {
            Debug.Log("Editor mode: Score needed to win is 3.");
            ScoreNeededToWin = 3;
            return;
        }

        var playerCount = _playerHandler.Players.Count;
        // Player counts other than 2, 3 or 4 leave ScoreNeededToWin at its serialized value.
        switch (playerCount) {
            case 2:
                ScoreNeededToWin = 5;
                break;
            case 3:
                ScoreNeededToWin = 8;
                break;
            case 4:
                ScoreNeededToWin = 10;
                break;
        }
    }

    private void _checkDeathmatchWinCondition(int score) {
        var scoreRemaining = ScoreNeededToWin - score;
        _checkWinCondition(score, scoreRemaining);
    }

    private void _checkTeamDeathmatchWinCondition() {
        // Team totals are recomputed first, so the check uses the faction with the highest sum,
        // not necessarily the scorer's own team.
        _updateTeamScores();
        var score = GetHighestTeamScore();
        var scoreRemaining = ScoreNeededToWin - score;
        _checkWinCondition(score, scoreRemaining);
    }

    private void _updateTeamScores() {
        var teams = _teamScores.Keys.ToList();
        foreach (var team in teams) {
            _teamScores[team] = 0;
        }
        foreach (var player in _playerHandler.Players) {
            var playerID = (int)player.ID;
            var playerScore = _getScoreObj(playerID).Score;
            _teamScores[player.FactionScriptableObject.Name] += playerScore;
        }
    }

    private void _checkWinCondition(int score, int scoreRemaining) {
        if (score >= ScoreNeededToWin) {
            Events.instance.Emit(new WinEvent(ScoreList));
            _gameWon = true;
        } else if (scoreRemaining == 2 || scoreRemaining == 1) {
            Events.instance.Emit(new SuddenDeathEvent(scoreRemaining));
        }
    }

    private ScoreData _getScoreObj(int playerID) {
        return ScoreList.Find(scoreData => scoreData.PlayerID == playerID);
    }

    private bool _killedTeammate(KillAwardedEvent e) {
        if (!_game.IsTeamDM()) {
            return false;
        }

        _teammateIDs.Clear();
        // Single throws unless exactly one player has the destroyer's ID.
        var destroyerPlayer = _playerHandler.Players.Single(player => (int)player.ID == e.DestroyerID);
        var destroyerFaction = destroyerPlayer.FactionScriptableObject;
        foreach (var player in _playerHandler.Players) {
            // The destroyer's own ID is included here, but self-kills are sent to the hazard
            // branch before this method runs.
            if (destroyerFaction == player.FactionScriptableObject) {
                _teammateIDs.Add((int)player.ID);
            }
        }

        if (_teammateIDs.Contains(e.PlayerID)) {
            return true;
        }
        return false;
    }

    private void _initScoreList() {
        ScoreList = new List<ScoreData>(_playerHandler.Players.Count);
        foreach (var player in _playerHandler.Players) {
            ScoreList.Add(new ScoreData() {
                PlayerID = (int)player.ID,
                Kills = 0,
                Hazards = 0
            });
        }
    }

    private void _initSpriteLists() {
        HazardSpriteHistory = new List<List<Sprite>>(4);
        KillSpriteHistory = new List<List<Sprite>>(4);
        for (var i = 0; i < 4; i++) {
            HazardSpriteHistory.Add(new List<Sprite>());
            KillSpriteHistory.Add(new List<Sprite>());
        }
    }

    private void _initTeamScoresDictionary() {
        foreach (var player in _playerHandler.Players) {
            var name = player.FactionScriptableObject.Name;
            var keys = _teamScores.Keys.ToList();
            if (!keys.Contains(name)) {
                _teamScores.Add(name, 0);
            }
        }
    }

    private void HandleOnKillAwardedEvent(KillAwardedEvent e) {
        if (_gameWon) {
            return;
        }

        // No destroyer, or a self-kill, counts as a hazard against the victim, which lowers their
        // score by one.
        if (e.DestroyerID == -1 || e.DestroyerID == null || e.DestroyerID == e.PlayerID) {
            _getScoreObj(e.PlayerID).Hazards++;
            HazardSpriteHistory[e.PlayerID].Add(e.Sprite);
        } else {
            var scoreData = _getScoreObj(e.DestroyerID.Value);
            // Killing a teammate costs the destroyer a point and adds no kill sprite.
            if (_killedTeammate(e)) {
                scoreData.Kills--;
            } else {
                scoreData.Kills++;
                KillSpriteHistory[e.DestroyerID.Value].Add(e.Sprite);
            }
            // Emitted for teammate kills too, carrying the reduced score.
            Events.instance.Emit(new PlayerShowKillsEvent(e.DestroyerID.Value, scoreData.Score));
            if (_game.IsClassicDM()) {
                _checkDeathmatchWinCondition(scoreData.Score);
            } else if (_game.IsTeamDM()) {
                _checkTeamDeathmatchWinCondition();
            }
        }
    }
}
