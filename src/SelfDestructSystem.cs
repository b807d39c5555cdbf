/*
 * Connects bounds events to each marker's SelfDestruct: leaving the bounds activates the
 * countdown, and coming back deactivates it and resets the timer. Listeners are added on enable
 * and removed on disable.
 */
using Braridex;
using UnityEngine;

public class SelfDestructSystem : MonoBehaviour {

    private void OnEnable()
    {
        Events.instance.AddListener<PlayerInsideOfBoundsEvent>(HandleOnPlayerInsideOfBounds);
        Events.instance.AddListener<PlayerOutsideOfBoundsEvent>(HandleOnPlayerOutsideOfBounds);

    }

    private void OnDisable ()
    {
        Events.instance.RemoveListener<PlayerInsideOfBoundsEvent>(HandleOnPlayerInsideOfBounds);
        Events.instance.RemoveListener<PlayerOutsideOfBoundsEvent>(HandleOnPlayerOutsideOfBounds);
    }

    private void HandleOnPlayerInsideOfBounds(PlayerInsideOfBoundsEvent e)
    {
        SelfDestruct selfDestruct = e.PlayerMarkerGameObject.GetComponent<SelfDestruct>();
        selfDestruct.Deactivate();
        // Resetting here gives a full countdown on the next exit, since Deactivate only pauses the
        // timer.
        selfDestruct.ResetTimer();
    }

    private void HandleOnPlayerOutsideOfBounds(PlayerOutsideOfBoundsEvent e)
    {
        SelfDestruct selfDestruct = e.PlayerMarkerGameObject.GetComponent<SelfDestruct>();
        selfDestruct.Activate();
    }
}
