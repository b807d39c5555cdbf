/*
 * Each frame, an Escape press from any Rewired player invokes the click of the child named
 * Settings Back Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {
  void Update() {
    foreach (Rewired.Player rePlayer in Rewired.ReInput.players.Players) {
      if (rePlayer.GetButtonDown("Escape")) {
        transform.Find("Settings Back Button").GetComponent<Button>().onClick.Invoke();
      }
    }
  }
}
