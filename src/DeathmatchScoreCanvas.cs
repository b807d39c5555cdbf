/*
 * Runs the end-of-match deathmatch score screen when a WinEvent arrives. HandleOnWinEvent stores
 * the event's score list and the scene's DeathmatchScoringSystem, then fills every row at once
 * with _writeScores. After _scoreScreenDelay it regroups rows by team in team mode and opens the
 * window. After _graphicKillsDelay a coroutine spawns each row's kill and hazard icons in
 * sequence, and after _scoreDelay the scores, win labels and, in team mode, the winning-team text
 * tween in. Every later step reads _scoreList and _deathmatchScoringSystem, so none may run before
 * the event handler sets them.
 */
using DG.Tweening;
using Braridex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeathmatchScoreCanvas : MonoBehaviour
{
    /// <summary>
    /// Delay between opening the window and starting the icon sequence.
    /// </summary>
    private int _graphicKillsDelay = 1;
    /// <summary>
    /// Pause between icons within one row; cached because every icon reuses it.
    /// </summary>
    private WaitForSeconds _graphicKillsWaitTime = new WaitForSeconds(0.1f);
    private AudioSource _audioSource;
    private Game _game;
    private PlayerHandler _playerHandler;
    /// <summary>
    /// Delay between the last row's icons and the score tween.
    /// </summary>
    private int _scoreDelay = 1;
    /// <summary>
    /// Delay between the win event and showing the window.
    /// </summary>
    private int _scoreScreenDelay = 2;
    private List<ScoreData> _scoreList;
    private DeathmatchScoringSystem _deathmatchScoringSystem;

    public GameObject DeathmatchScoreWindow;
    public AudioClip GraphicKillClip;
    public GameObject GraphicKillPrefab;
    public AudioClip HazardDeathClip;
    public Material RedMaterial;
    public Text TeamDMWinnerText;
    /// <summary>
    /// Row i displays _scoreList[i]; children are looked up by name (Name, Score, Win, ShipSprite,
    /// TeamDMBG, GraphicKillsRow, GraphicHazardsRow).
    /// </summary>
    public List<GameObject> PlayerScoreItems;

    private void Start()
    {
        _game = Game.instance;
        _playerHandler = _game.GetComponent<PlayerHandler>();
    }

    private void OnEnable()
    {
        // Registered only while enabled; OnDisable removes the same handler.
        Events.instance.AddListener<WinEvent>(HandleOnWinEvent);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<WinEvent>(HandleOnWinEvent);
    }

    /// <summary>
    /// Sets each row's sibling index to its faction's position in TeamScores keys plus one, so
    /// same-team rows gather together. For keys [A, B], a B player's row goes to index 2. An
    /// unknown faction gives IndexOf -1 and index 0.
    /// </summary>
    private void _reorderPlayersByTeam()
    {
        for (var i = 0; i < PlayerScoreItems.Count; i++)
        {
            // Rows beyond the score count have no data.
            if (i + 1 > _scoreList.Count) continue;

            Player player = _playerHandler.Players.Find(_player => (int)_player.ID == _scoreList[i].PlayerID);

            int teamIndex = _deathmatchScoringSystem.TeamScores.Keys.ToList().IndexOf(player.FactionScriptableObject.Name);

            PlayerScoreItems[i].transform.SetSiblingIndex(teamIndex + 1);
        }
    }

    /// <summary>
    /// Spawns one icon per kill or hazard, spaced by _graphicKillsWaitTime, in a grid five icons
    /// wide. Example: i = 6 gives column 2 and row 2, so anchoredPosition is (36, -27). The sprite
    /// history for the player must hold at least total entries.
    /// </summary>
    private IEnumerator _showGraphicForPlayer(int playerIndex, Transform rowTransform, bool hazards)
    {
        int row = 0;
        int total = 0;
        int xOffset = 16;
        int yOffset = 16;
        int playerID = _scoreList[playerIndex].PlayerID;

        if (hazards)
        {
            total = _scoreList[playerIndex].Hazards;
        }
        else
        {
            total = _scoreList[playerIndex].Kills;
        }

        for (var i = 0; i < total; i++)
        {
            int column = i % 5 + 1;
            // Row increases on column 1, so the first icon is on row 1.
            if (column == 1) row++;
            Vector2 newPosition = new Vector3(column * xOffset + 4, row * -yOffset + 5);
            GameObject graphicKill = Instantiate(GraphicKillPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            graphicKill.transform.SetParent(rowTransform);
            // anchoredPosition then overwrites x and y; only z keeps this value.
            graphicKill.transform.localPosition = new Vector3(1f, 1f, 1f);
            RectTransform rectTransform = graphicKill.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = newPosition;

            UIScaleTweener uiScaleTweener = graphicKill.GetComponent<UIScaleTweener>();
            uiScaleTweener.EndScale = new Vector3(0.5f, 0.5f, 0.5f);
            uiScaleTweener.StartTween();

            Image image = graphicKill.GetComponent<Image>();

            // Hazard icons are tinted with the red material.
            if (hazards)
            {
                image.material = RedMaterial;
            }

            if (hazards)
            {
                image.sprite = _deathmatchScoringSystem.HazardSpriteHistory[playerID][i];
            }
            else
            {
                image.sprite = _deathmatchScoringSystem.KillSpriteHistory[playerID][i];
            }

            if (hazards)
            {
                _audioSource.PlayOneShot(HazardDeathClip, 0.25f);
            }
            else
            {
                _audioSource.PlayOneShot(GraphicKillClip, 0.7f);
            }

            yield return _graphicKillsWaitTime;
        }
    }

    /// <summary>
    /// For each row it starts the kill icons, waits Kills*0.15 s, starts the hazard icons, then
    /// waits (Kills+Hazards)*0.075 s. With 4 kills and 2 hazards that is 0.6 s, enough for the four
    /// 0.1 s kill icons, then 0.45 s. The hazard icons may still be appearing when the next row
    /// begins.
    /// </summary>
    private IEnumerator _showGraphicKillsAndHazards()
    {
        for (var i = 0; i < PlayerScoreItems.Count; i++)
        {
            if (i + 1 > _scoreList.Count) continue;

            int totalKillsAndHazards = _scoreList[i].Hazards + _scoreList[i].Kills;

            Transform graphicKillsRowTransform = PlayerScoreItems[i].transform.Find("GraphicKillsRow").transform;
            Transform graphicHazardsRowTransform = PlayerScoreItems[i].transform.Find("GraphicHazardsRow").transform;

            StartCoroutine(_showGraphicForPlayer(i, graphicKillsRowTransform, false));

            yield return new WaitForSeconds(_scoreList[i].Kills*0.15f);

            StartCoroutine(_showGraphicForPlayer(i, graphicHazardsRowTransform, true));

            yield return new WaitForSeconds(totalKillsAndHazards*0.075f);
        }

        // Runs once after all rows have been started.
        this.InvokeLater(_scoreDelay, () => _showScores());
    }

    private void _showScores()
    {
        _tweenInScoresAndWinText();

        if (_game.IsTeamDM())
        {
            _showTeamDMWinnerText();
        }
    }

    private void _showScoreScreen()
    {
        DeathmatchScoreWindow.SetActive(true);

        this.InvokeLater(_graphicKillsDelay, () => StartCoroutine(_showGraphicKillsAndHazards()));
    }

    /// <summary>
    /// Builds rich text such as "&lt;size=60&gt;&lt;color=#hex&gt;Name&lt;/color&gt;&lt;/size&gt;
    /// WITH THE GAME WINNER" and a second line with the score. TextColorAsHex is written after a
    /// literal "#".
    /// </summary>
    private void _showTeamDMWinnerText()
    {
        FactionScriptableObject highestTeamFactionScriptableObject = _deathmatchScoringSystem.GetHighestTeamFactionScriptableObject();

        string teamDMWinnerText = "<size=60>";
        teamDMWinnerText += "<color=" + "#" + highestTeamFactionScriptableObject.TextColorAsHex + ">";
        teamDMWinnerText += highestTeamFactionScriptableObject.Name;
        teamDMWinnerText += "</color>";
        teamDMWinnerText += "</size>";
        teamDMWinnerText += " WITH THE GAME WINNER";
        teamDMWinnerText += "\nAT " + "<size=60>" + _deathmatchScoringSystem.GetHighestTeamScore() + "</size>" + " PTS";

        TeamDMWinnerText.text = teamDMWinnerText;
        TeamDMWinnerText.transform.GetComponent<UIScaleTweener>().StartTween();
        TeamDMWinnerText.transform.GetComponent<UITextOpacityTweener>().StartTween();
    }

    private void _tweenInScoresAndWinText()
    {
        for (var i = 0; i < PlayerScoreItems.Count; i++)
        {
            PlayerScoreItems[i].transform.Find("Score").GetComponent<UIScaleTweener>().StartTween();
            PlayerScoreItems[i].transform.Find("Score").GetComponent<UITextOpacityTweener>().StartTween();

            PlayerScoreItems[i].transform.Find("Win").GetComponent<UIScaleTweener>().StartTween();
            PlayerScoreItems[i].transform.Find("Win").GetComponent<UITextOpacityTweener>().StartTween();
        }
    }

    /// <summary>
    /// Fills rows before the window opens and hides rows with no score entry. In team mode the
    /// backdrop starts at alpha 0 and fades to 0.7 over 8 s with InQuint easing, so it stays faint
    /// for most of that time.
    /// </summary>
    private void _writeScores()
    {
        for (var i = 0; i < PlayerScoreItems.Count; i++)
        {
            if (i + 1 > _scoreList.Count)
            {
                PlayerScoreItems[i].SetActive(false);
                continue;
            }

            Player player = _playerHandler.Players.Find(_player => (int)_player.ID == _scoreList[i].PlayerID);

            Transform teamDmBG = PlayerScoreItems[i].transform.Find("TeamDMBG");

            if (_game.IsClassicDM())
            {
                teamDmBG.gameObject.SetActive(false);
            }
            else
            {
                Color backgroundColor = player.FactionScriptableObject.ShadowColor;
                backgroundColor.a = 0f;

                teamDmBG.GetComponent<Image>().color = backgroundColor;
                teamDmBG.GetComponent<Image>().DOFade(0.7f, 8).SetEase(Ease.InQuint);
            }

            Text nameText = PlayerScoreItems[i].transform.Find("Name").GetComponent<Text>();
            Text scoreText = PlayerScoreItems[i].transform.Find("Score").GetComponent<Text>();
            Text winText = PlayerScoreItems[i].transform.Find("Win").GetComponent<Text>();
            Shadow nameTextShadow = PlayerScoreItems[i].transform.Find("Name").GetComponent<Shadow>();
            nameTextShadow.effectColor = player.FactionScriptableObject.Color;

            Image shipSprite = PlayerScoreItems[i].transform.Find("ShipSprite").GetComponent<Image>();
            Sprite shipSpriteSprite = Faction.GetShipFactionSprite(player.FactionScriptableObject, player.ShipScriptableObject);
            shipSprite.sprite = shipSpriteSprite;

            // IDs are zero-based, so ID 0 shows as "Player 1".
            nameText.text = String.Format("Player {0}", _scoreList[i].PlayerID + 1);
            scoreText.text = String.Format("{0}", _scoreList[i].Score);

            // The Win label stays visible only for the top scorer in classic mode, or for members
            // of the top faction in team mode.
            if (_game.IsClassicDM())
            {
                bool isWinningPlayer = (int)player.ID == GetWinningPlayerID();
                if (!isWinningPlayer)
                {
                    winText.enabled = false;
                }
            }
            else if (_game.IsTeamDM())
            {
                FactionScriptableObject highestFactionScoreFactionScriptableObject = _deathmatchScoringSystem.GetHighestTeamFactionScriptableObject();

                bool isWinningTeam = player.FactionScriptableObject == highestFactionScoreFactionScriptableObject;
                if (!isWinningTeam)
                {
                    winText.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// OrderByDescending is stable, so on a tied score the earliest entry in _scoreList wins. First
    /// throws if the list is empty.
    /// </summary>
    private int GetWinningPlayerID()
    {
        ScoreData highScorerData = _scoreList.OrderByDescending(x => x.Score).First();
        return highScorerData.PlayerID;
    }

    private void _modifyScoreListForDev()
    {
        for (var i = 0; i < PlayerScoreItems.Count; i++)
        {
            if (i + 1 > _scoreList.Count) continue;

            _scoreList[i].Kills = UnityEngine.Random.Range(0, 3)*UnityEngine.Random.Range(1, 2) + UnityEngine.Random.Range(0, 3);
            _scoreList[i].Hazards = UnityEngine.Random.Range(0, 3)*UnityEngine.Random.Range(0, 2) + UnityEngine.Random.Range(0, 2);
        }
    }

    private void HandleOnWinEvent(WinEvent e)
    {
        // A new one-shot SFX source is created on every win event.
        _audioSource = AudioHandler.CreateOneShotAudioSource("Sfx");
        _scoreList = e.ScoreList;
        _deathmatchScoringSystem = FindObjectOfType<DeathmatchScoringSystem>();
        _writeScores();
        this.InvokeLater(_scoreScreenDelay, () =>
        {
            if (_game.IsTeamDM())
            {
                _reorderPlayersByTeam();
            }

            _showScoreScreen();
        });
    }
}
