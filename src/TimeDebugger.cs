/*
 * In the editor only, holding = or + runs time five times faster; minus restores normal speed.
 */
using UnityEngine;

public class TimeDebugger : MonoBehaviour {

	void Update () {
		if (!Application.isEditor)
		{
			return;
		}
		if (Input.GetKey(KeyCode.Equals) || Input.GetKey(KeyCode.Plus))
		{
			Time.timeScale = 5f;
		}

		if (Input.GetKey(KeyCode.Minus))
		{
			Time.timeScale = 1f;
		}
	}
}
