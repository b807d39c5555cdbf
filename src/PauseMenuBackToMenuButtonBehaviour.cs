/*
 * Pause-menu button that returns to the main menu through the PauseSystem found on a parent
 * object. It plays a move sound on upward navigation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenuBackToMenuButtonBehaviour : MonoBehaviour, IMoveHandler
{
    public AudioClip MenuMoveClip;

    private PauseSystem _pauseSystem;

    void Awake()
    {
        // The lookup runs in Awake, so the reference is set before any click.
        _pauseSystem = this.transform.GetComponentInParent<PauseSystem>();
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => HandleClick());
    }

    public void HandleClick()
    {
        _pauseSystem.BackToMainMenu();
    }

    public void OnMove(AxisEventData eventData)
    {
        if (eventData.moveDir == MoveDirection.Up)
        {
            AudioHandler.PlayClip(MenuMoveClip, 0.3f, "Sfx");
        }
    }
}
