/*
 * Game-over button that loads the Menu scene when clicked and plays a move sound when navigation
 * leaves it upward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverMenuBackToMenuButtonBehaviour : MonoBehaviour, IMoveHandler
{
    public AudioClip MenuMoveClip;

    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => HandleClick());
    }

    public void HandleClick()
    {
        SceneLoaderSystem.LoadScene("Menu");
    }

    public void OnMove(AxisEventData eventData)
    {
        if (eventData.moveDir == MoveDirection.Up)
        {
            AudioHandler.PlayClip(MenuMoveClip, 0.3f, "Sfx");
        }
    }
}
