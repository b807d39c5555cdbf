/*
 * Keeps a UI element selected when the player clicks empty space. Each frame it remembers the
 * current selection, and it restores that selection after a left click leaves nothing selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemBehaviour : MonoBehaviour {

	GameObject _lastSelectedGameObject;

	void Start() {
		_lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
		// Clearing and then re-setting the same object makes the EventSystem apply that selection
		// again at startup.
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(_lastSelectedGameObject);
	}

	void Update () {
		if(EventSystem.current == null) {
			return;
		}
		if (Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null) {
			EventSystem.current.SetSelectedGameObject(_lastSelectedGameObject);
		}
		else if (EventSystem.current) {
			_lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
		}
	}
}
