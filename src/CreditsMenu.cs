/*
 * Each frame, when any Rewired player presses Escape, clicks the child Credits Back Button so its
 * own handler performs the return.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class CreditsMenu : MonoBehaviour {

	void Update()
	{
		foreach (Rewired.Player player in ReInput.players.Players)
		{
			if (player.GetButtonDown("Escape"))
			{
				var button = transform.Find("Credits Back Button").GetComponent<Button>();

				button.onClick.Invoke();
			}
		}
	}
}
