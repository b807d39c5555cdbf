using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause menu's Settings button: the settings open in place of the pause menu, and Escape
/// leaves the game paused until their back button clears IsInSettings. This button must sit
/// under a PauseSystem.
/// </summary>
public class PauseMenuSettingsButtonBehaviour : MonoBehaviour
{
    public GameObject SettingsCanvas;

    private PauseSystem _pauseSystem;

    void Awake()
    {
        _pauseSystem = this.transform.GetComponentInParent<PauseSystem>();
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => HandleClick());
    }

    public void HandleClick()
    {
        _pauseSystem.IsInSettings = true;
        Braridex.Helpers.UI.Hide(_pauseSystem.PauseMenu);
        Braridex.Helpers.UI.ShowAndSelect(SettingsCanvas);
    }
}
