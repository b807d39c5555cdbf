using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mode select's battle button: the camera's exit transition, then the controls screen when
/// "show controls" is on, else the arena.
/// </summary>
public class LetsBattleButtonBehaviour : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => HandleClick());
    }

    public void HandleClick()
    {
        ProCamera2D.Instance.GetComponent<ProCamera2DTransitionsFX>().TransitionExit();
        SceneLoaderSystem.LoadScene(Game.instance.GetComponent<SettingsHandler>().ShowControlsOn ? "DefaultControls" : "Arena");
    }
}
