/*
 * Runs the survival HUD while enabled: it counts bot kills, shows the wave number and a mm:ss
 * clock. The clock stays paused until the game-start event and freezes at the finish event, after
 * which kill and wave updates are ignored; SurvivalScoreCanvas reads the final time through
 * GameTimer.
 */
using UnityEngine;
using UnityEngine.UI;



public class SurvivalArenaCanvas : MonoBehaviour {

	private bool _gameFinished;
	private float _gameTimer;
	private int _kills;
	/// <summary>
	/// Starts paused so time before the game-start event is not counted.
	/// </summary>
	private bool _timerPaused = true;

	public Text KillsText;
	public Text TimeText;
	public Text WaveText;

	public float GameTimer {
		get { return _gameTimer; }
	}

	void Update()
	{
		if (!_timerPaused)
		{
			_gameTimer += Time.deltaTime;
		}

		// Set the time text
		var minutes = Mathf.Floor(_gameTimer / 60);
		// Example: 125.7 s gives minutes 2 and seconds 125 % 60 = 5, shown as 02:05; minutes are
		// not wrapped, so past 99 they show three digits.
		var seconds = Mathf.Floor(_gameTimer) % 60;
		TimeText.text = string.Format ("{0:00}:{1:00}", minutes, seconds);
	}

	void OnEnable()
	{
		Events.instance.AddListener<GameStartEvent>(HandleOnGameStartEvent);
		Events.instance.AddListener<BotKillAwardedEvent>(HandleOnBotKillAwardedEvent);
		Events.instance.AddListener<SurvivalNextWaveEvent> (HandleOnSurvivalNextWaveEvent);
		Events.instance.AddListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);

		// Resets the labels on each enable; the time label shows 0 until the next Update formats
		// it.
		KillsText.text = 0.ToString();
		TimeText.text = 0.ToString();
		WaveText.text = 1.ToString ();

	}

	void OnDisable()
	{
		Events.instance.RemoveListener<GameStartEvent>(HandleOnGameStartEvent);
		Events.instance.RemoveListener<BotKillAwardedEvent>(HandleOnBotKillAwardedEvent);
		Events.instance.RemoveListener<SurvivalNextWaveEvent> (HandleOnSurvivalNextWaveEvent);
		Events.instance.RemoveListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
	}

	void HandleOnBotKillAwardedEvent(BotKillAwardedEvent e)
	{
		if (!_gameFinished)
		{
			_kills++;
			KillsText.text = _kills.ToString();
		}
	}

	void HandleOnSurvivalNextWaveEvent(SurvivalNextWaveEvent e)
	{
		if (!_gameFinished)
		{
			WaveText.text = e.NextWaveNumber.ToString();
		}
	}

	void HandleOnSurvivalGameFinishedEvent(SurvivalGameFinishedEvent e)
	{
		_gameFinished = true;
		_timerPaused = true;
	}

	void HandleOnGameStartEvent(GameStartEvent e)
	{
		_timerPaused = false;
	}
}
