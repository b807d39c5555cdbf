/*
 * Game-over button that reloads the Arena scene and plays a move sound when navigation leaves it
 * downward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayAgainButtonBehaviour : MonoBehaviour, IMoveHandler
{
    public AudioClip MenuMoveClip;

    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => HandleClick());
    }

    public void HandleClick()
    {
        SceneLoaderSystem.LoadScene("Arena");
        // Time scale is reset in case the game was paused, and the state is set to Playing.
        Time.timeScale = 1.0f;
        Game.instance.CurrentState = Game.State.Playing;
    }

    public void OnMove(AxisEventData eventData)
    {
        if (eventData.moveDir == MoveDirection.Down)
        {
            AudioHandler.PlayClip(MenuMoveClip, 0.3f, "Sfx");
        }
    }
}
