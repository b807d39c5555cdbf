/*
 * Sets up the menu that shows the chosen game mode and the factions facing off. When it is
 * enabled, it switches the input maps to menu mode and fills both texts from Game.instance. Escape
 * from any player returns to PlayerSelectMenu.
 */
using Braridex;
using Rewired;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class GameModeSelectMenu : MonoBehaviour {

	public Text GameModeText;
	public Text MatchupText;

	public GameObject PlayerSelectMenu;

	PlayerHandler _playerHandler;
	RewiredInputMapsService _rewiredInputMapsService;

	void OnEnable() {
		_rewiredInputMapsService = (RewiredInputMapsService)FindObjectOfType(typeof(RewiredInputMapsService));
		_rewiredInputMapsService.SetAllMapsToMenu();
		_playerHandler = Game.instance.GetComponent<PlayerHandler>();
		_setGameModeText();
		_setMatchupText();
	}

	// Update is called once per frame
	void Update() {
		foreach (Rewired.Player player in ReInput.players.Players) {
			if (player.GetButtonDown("Escape")) {
				Braridex.Helpers.UI.Show(PlayerSelectMenu);
				Braridex.Helpers.UI.Hide(gameObject);
			}
		}
	}

	void _setGameModeText()
	{
		string rawGameMode = Game.instance.CurrentGameMode.ToString();
		// This puts a space before each capital run that doesn't start a word, so PlayerVsAI
		// becomes "Player Vs AI", leaving the trailing capitals together.
		string readableGameMode = Regex.Replace(rawGameMode, @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1");
		GameModeText.text = readableGameMode;
	}

	void _setMatchupText() {
		List<string> playerFactionNames = new List<string>();

		foreach (Player player in _playerHandler.Players) {
			// The string wraps the faction name in a rich-text colour tag using the faction's hex
			// colour.
			string rawFactionName = "<color=#" + player.FactionScriptableObject.TextColorAsHex + ">" + player.FactionScriptableObject.Name + "</color>";
			// Players of the same faction give identical strings, so each faction appears only
			// once; two players of one faction show a single name.
			if (!playerFactionNames.Contains(rawFactionName)) {
				playerFactionNames.Add(rawFactionName);
			}
		}
		// The separator is shrunk with a size tag.
		MatchupText.text = string.Join(" <size=30>vs.</size> ", playerFactionNames.ToArray());
	}
}
