/*
 * Only in exhibition mode, this counts down idle time and loads the DemoMode scene once it runs
 * out; any player button or left click restarts the countdown.
 */
using UnityEngine;
using Rewired;

public class DemoModeCheck : MonoBehaviour {

	float _originalDemoModeDelay;
	public float DemoModeDelay = 120.0f;

	void OnEnable() {
		// This keeps the inspector value so each reset restores the full delay, for example 120
		// seconds.
		_originalDemoModeDelay = DemoModeDelay;
	}

	void Start() {
		if(!Game.instance.ExhibitionMode) {
			Destroy(gameObject);
		}
	}

	void Update() {

		// Unscaled time keeps the countdown running even when Time.timeScale is zero.
		DemoModeDelay -= Time.unscaledDeltaTime;

		if(DemoModeDelay <= 0) {
			SceneLoaderSystem.LoadScene("DemoMode");
		}

		foreach (Rewired.Player player in ReInput.players.Players) {
			if (player.GetAnyButtonDown() || Input.GetMouseButtonDown(0)) {
				DemoModeDelay = _originalDemoModeDelay;
			}
		}
	}
}
