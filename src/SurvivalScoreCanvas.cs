/*
 * Builds the end-of-game survival score screen. When the finish event arrives, the handler takes
 * the first score entry's kills and the arena timer, computes the score, compares and saves the
 * high score, fills the player rows and submits the score to the Steam leaderboard. After a delay
 * it shows the window, slides the result rows in and spawns one kill icon per kill. The
 * calculation must run before the high-score check, which reads _newScore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Braridex;

public class SurvivalScoreCanvas : MonoBehaviour {

	const string _highScoreKey = "HighScore";

	AudioSource _audioSource;

	public AudioClip GraphicKillClip;

	public GameObject GraphicKillPrefab;
	public GameObject GraphicKillsRow;
	public GameObject HighScoreRow;
	public List<GameObject> PlayerScoreItems;
	public GameObject ScoreCalculationsRow;
	public GameObject SurvivalArenaCanvas;
	public GameObject SurvivalScoreWindow;

	public Text NewHighScoreLabel;
	public Text HighScoreText;
	public RankTableUI NearPlayerGlobalRankTable;
	public RankTableUI Top5GlobalRankTable;

	PlayerHandler _playerHandler;

	// Info for the score screen (calculations and results)
	public Text KillsScoreText;
	public Text TimeBonusText;
	public Text TotalText;

	/// <summary>
	/// Seconds after the window appears before kill icons start; they run alongside the row slide,
	/// which also starts at 3 s.
	/// </summary>
	int _graphicKillsDelay = 3;
	float _gameTimer;
	List<ScoreData> _scoreList;
	int _newScore;
	int _previousHighScore;
	/// <summary>
	/// Seconds between the finish event and showing the score window.
	/// </summary>
	int _scoreScreenDelay = 4;

	SurvivalScoringSystem _survivalScoringSystem;

	int _totalKills;

	/// <summary>
	/// One cached wait object is reused for every icon, giving 0.1 s between icons.
	/// </summary>
	WaitForSeconds _graphicKillsWaitTime = new WaitForSeconds(0.1f);

	/// <summary>
	/// Kept as the shown name when Steam is not initialised.
	/// </summary>
	string _playerName = "Player 1";

	/*
	==========
	MonoBehaviour -----------------------------------------------------------------------------------------------------------------------------
	==========
	*/
	void Start()
	{
		_playerHandler = Game.instance.GetComponent<PlayerHandler>();
	}

	void OnEnable()
	{
		Events.instance.AddListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
	}

	void OnDisable()
	{
		Events.instance.RemoveListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
	}

	/*
	==========
	Coroutines -----------------------------------------------------------------------------------------------------------------------------
	==========
	*/
	IEnumerator _showGraphicKills()
	{
		var currentRow = -1;
		// Icons wrap after 25 per row; each group of five columns gets an extra 20 px gap and rows
		// step down 20 px. Example: kill index 37 is column 12, row 1, placed at (12*20+40, -20) =
		// (280, -20).
		var columns = 25;

		for (int i = 0; i < _totalKills; i++)
		{
			var extraXOffset = 0;
			var xOffset = 20;

			// Wrap around
			var column = i % columns;
			if (column == 0)
			{
				currentRow++;
			}

			// Make the row wider by 20px for each column of 5
			if (column > 4 && column <= 9)
			{
				extraXOffset = 20;
			}
			else if (column > 9 && column <= 14)
			{
				extraXOffset = 40;
			}
			else if (column > 14 && column <= 19)
			{
				extraXOffset = 60;
			}
			else if (column > 19)
			{
				extraXOffset = 80;
			}

			var newPosition = new Vector3(column * xOffset + extraXOffset, currentRow * -20);

			var graphicKill = (GameObject)Instantiate(GraphicKillPrefab, Vector3.zero, Quaternion.identity);
			graphicKill.transform.SetParent(GraphicKillsRow.transform);
			graphicKill.transform.localPosition = new Vector3(1, 1, 1);

			var graphicKillRectTransform = graphicKill.GetComponent<RectTransform>();
			graphicKillRectTransform.anchoredPosition = newPosition;
			graphicKillRectTransform.sizeDelta = new Vector2(16, 16);

			// Set the colour of the enemy ship and start the zoom down tween
			graphicKill.GetComponent<Image>().sprite = _survivalScoringSystem.BotSpriteHistory[i];
			var uiScaleTweener = graphicKill.GetComponent<UIScaleTweener>();
			uiScaleTweener.EndScale = new Vector3(1, 1, 1);
			uiScaleTweener.StartTween();
			_audioSource.PlayOneShot(GraphicKillClip, 0.7f);

			yield return _graphicKillsWaitTime;
		}

		yield return null;
	}

	void _showScoreScreen()
	{
		// Near-instant tweens put both rows at x 0 before the window opens, so the later slide to
		// 180 starts from the same place each time.
		ScoreCalculationsRow.GetComponent<RectTransform>().DOAnchorPosX(0, 0.01f);
		HighScoreRow.GetComponent<RectTransform>().DOAnchorPosX(0, 0.01f);

		SurvivalScoreWindow.SetActive(true);

		this.InvokeLater(_graphicKillsDelay, () => { StartCoroutine(_showGraphicKills()); });

		// Show the score
		this.InvokeLater(3, () => {
			ScoreCalculationsRow.GetComponent<RectTransform>().DOAnchorPosX(180f, 0.77f).SetEase(Ease.InOutQuad);
			HighScoreRow.GetComponent<RectTransform>().DOAnchorPosX(180f, 0.97f).SetDelay(0.15f).SetEase(Ease.InOutQuad);
		});
	}

	// Loop through the PlayerScoreItem and set the name and kills depending on how many players were in this game
	void _writeScores()
	{
		var i = 0;
		while (i < PlayerScoreItems.Count)
		{
			// Rows past the number of score entries are hidden.
			if (i + 1 > _scoreList.Count)
			{
				PlayerScoreItems[i].SetActive(false);
			}
			else
			{
				var nameText = PlayerScoreItems[i].transform.Find("Name").GetComponent<Text>();
				var killsText = PlayerScoreItems[i].transform.Find("Kills").GetComponent<Text>();
				// The player is matched by ID to the score entry at the same index.
				var player = _playerHandler.Players.Find( candidate => (int)candidate.ID == _scoreList[i].PlayerID );
				var shadow = PlayerScoreItems[i].transform.Find("Name").GetComponent<Shadow>();
				shadow.effectColor = player.FactionScriptableObject.Color;

				var shipImage = PlayerScoreItems[i].transform.Find("ShipSprite").GetComponent<Image>();
				var sprite = Faction.GetShipFactionSprite( player.FactionScriptableObject, player.ShipScriptableObject );
				shipImage.sprite = sprite;
				// Every shown row uses the same _playerName.
				nameText.text = string.Format("{0}", _playerName);
				killsText.text = string.Format("{0}", _scoreList[i].Kills);

				// Animate the size
				_resizeRectTransform(killsText.gameObject, 40, 40, 3.4f);
			}

			i++;
		}
	}

	void _resizeRectTransform(GameObject go, int width, int height, float duration)
	{
		var rectTransform = go.GetComponent<RectTransform>();
		var size = new Vector2(width, height);

		DOTween.To(()=> rectTransform.sizeDelta , x=> rectTransform.sizeDelta = x, size, duration).SetEase(Ease.InOutQuad);
	}

	void _calculateScore()
	{
		// Example: 5 kills in 99 s give kills 5000, bonus floor(5000 / 100) * 35 = 1750, total
		// 6750; the same kills earned faster raise the bonus.
		var killsValue = 1000;
		var timeBonus = 35;

		var kills = _totalKills * killsValue;
		int bonus;
		// With no kills the bonus is zero whatever the time.
		if (kills == 0)
		{
			bonus = 0;
		}
		else
		{
			// Don't divide by zero
			bonus = (int)Mathf.Floor(kills / (1 + _gameTimer));
		}
		bonus = bonus * timeBonus;
		_newScore = kills + bonus;

		// The n0 format adds group separators per the current culture and drops decimals.
		KillsScoreText.text = string.Format("{0:n0}", kills);
		TimeBonusText.text = string.Format("{0:n0}", bonus);
		TotalText.text = string.Format("{0:n0}", _newScore);
	}

	// Determine if it's a high score
	void _determineHighScores()
	{
		_previousHighScore = ZPlayerPrefs.GetInt(_highScoreKey, 0, true);

		// Hide the new high score text if it's not a high score
		var c = NewHighScoreLabel.color;
		// The label starts fully transparent so it only appears for a new high score.
		c.a = 0f;
		NewHighScoreLabel.color = c;

		HighScoreText.text = string.Format("{0:n0}", _previousHighScore);

		// Check if it's a highscore and set the text to
		// the current score and animate it in
		if (_newScore > _previousHighScore)
		{
			ZPlayerPrefs.SetInt(_highScoreKey, _newScore);
			ZPlayerPrefs.Save();

			// The fade waits 4 s, and the shown high score switches to the new value only when it
			// finishes.
			NewHighScoreLabel.DOFade(1f, 0.4f).SetDelay(4).SetEase(Ease.InQuad).OnComplete(() => {
				HighScoreText.text = string.Format("{0:n0}", _newScore);
			});
		}
	}

	void _updatePlayerName()
	{
		// Without Steam the default name is kept.
		if (!SteamManager.Initialized)
		{
			return;
		}

		_playerName = Steamworks.SteamFriends.GetPersonaName();
	}
	/*
	==========
	Event Listener Handlers ----------------------------------------------------------------------------------------------------------------
	==========
	*/
	void HandleOnSurvivalGameFinishedEvent(SurvivalGameFinishedEvent e)
	{
		_audioSource = AudioHandler.CreateOneShotAudioSource("Sfx");
		_scoreList = e.ScoreList;
		// Only the first score entry's kills are scored, so the list must not be empty.
		_totalKills = _scoreList[0].Kills;
		_updatePlayerName();
		// Needed before the kill icon coroutine, which reads its sprite history.
		_survivalScoringSystem = FindObjectOfType<SurvivalScoringSystem>();

		// Get the game timer
		_gameTimer = SurvivalArenaCanvas.GetComponent<SurvivalArenaCanvas>().GameTimer;

		_calculateScore();
		_determineHighScores();
		_writeScores();

		// Submitted whether or not it beats the local high score.
		SteamLeaderboards.UpdateScore(_newScore);

		this.InvokeLater(_scoreScreenDelay, () => { _showScoreScreen(); });
	}
}
