/*
 * Pause-menu button that unpauses through the parent PauseSystem and plays a move sound when
 * navigation leaves it downward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResumeButtonBehaviour : MonoBehaviour, IMoveHandler
{
    public AudioClip MenuMoveClip;

    private PauseSystem _pauseSystem;

    void Awake()
    {
        // The parent lookup runs in Awake, before Start wires the click handler.
        _pauseSystem = this.transform.GetComponentInParent<PauseSystem>();
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => HandleClick());
    }

    public void HandleClick()
    {
        _pauseSystem.UnpauseGame();
    }

    public void OnMove(AxisEventData eventData)
    {
        if (eventData.moveDir == MoveDirection.Down)
        {
            AudioHandler.PlayClip(MenuMoveClip, 0.3f, "Sfx");
        }
    }
}
