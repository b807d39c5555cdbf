/*
 * Sends Unity Analytics custom events when a match starts and ends. It listens to the same three
 * events as Arena. GameStartEvent sends "GamesStarted" with player count, game mode and game type,
 * while a survival finish or a win both send "GamesFinished" with those fields plus totals from
 * the event's score list. Listeners are tied to the component being enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class ArenaAnalytics : MonoBehaviour
{
	private void OnEnable()
	{
		Events.instance.AddListener<GameStartEvent>(HandleOnGameStartEvent);
		Events.instance.AddListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
		Events.instance.AddListener<WinEvent>(HandleOnWinEvent);
	}


	private void OnDisable()
	{
		Events.instance.RemoveListener<GameStartEvent>(HandleOnGameStartEvent);
		Events.instance.RemoveListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
		Events.instance.RemoveListener<WinEvent>(HandleOnWinEvent);
	}


	/// <summary>
	/// Player count is read from PlayerHandler when the event fires, not taken from the event.
	/// </summary>
	private Dictionary<string, object> _gameStartEventData()
	{
		var playerCount = Game.instance.GetComponent<PlayerHandler>().Players.Count;

		return new Dictionary<string, object>
		{
			{"numPlayers", playerCount},
			{"gameMode", Game.instance.CurrentGameMode},
			{"gameType", Game.instance.CurrentGameType},
		};
	}


	/// <summary>
	/// Sums kills, hazards and score across every entry, so an empty list reports zeros. Two
	/// entries with 3 and 5 kills give totalKills 8. numPlayers still comes from PlayerHandler, not
	/// from the list length.
	/// </summary>
	private Dictionary<string, object> _gameFinishedEventData(List<ScoreData> scoreList)
	{
		var playerCount = Game.instance.GetComponent<PlayerHandler>().Players.Count;

		var totalKills = 0;
		var totalHazards = 0;
		var totalScore = 0;

		foreach (var score in scoreList)
		{
			totalKills += score.Kills;
			totalHazards += score.Hazards;
			totalScore += score.Score;
		}

		return new Dictionary<string, object>
		{
			{"numPlayers", playerCount},
			{"gameMode", Game.instance.CurrentGameMode},
			{"gameType", Game.instance.CurrentGameType},
			{"totalKills", totalKills},
			{"totalHazards", totalHazards},
			{"totalScore", totalScore},
		};
	}


	private void HandleOnGameStartEvent(GameStartEvent e)
	{
		Analytics.CustomEvent("GamesStarted", _gameStartEventData());
	}


	/// <summary>
	/// Survival and win endings share the "GamesFinished" event name, so only gameMode in the
	/// payload tells them apart.
	/// </summary>
	private void HandleOnSurvivalGameFinishedEvent(SurvivalGameFinishedEvent e)
	{
		Analytics.CustomEvent("GamesFinished", _gameFinishedEventData(e.ScoreList));
	}


	private void HandleOnWinEvent(WinEvent e)
	{
		Analytics.CustomEvent("GamesFinished", _gameFinishedEventData(e.ScoreList));
	}
}
