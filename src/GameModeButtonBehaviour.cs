using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's Survival and Versus buttons: the click sets the game's mode and type, then the
/// player select opens in place of the main menu and the title.
/// </summary>
public class GameModeButtonBehaviour : MonoBehaviour
{
    public Game.GameMode GameMode;
    public Game.GameType GameType;
    public GameObject MainMenu;
    public GameObject Title;
    public GameObject PlayerSelectMenu;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => HandleClick());
    }

    public void HandleClick()
    {
        Game.instance.CurrentGameMode = GameMode;
        Game.instance.CurrentGameType = GameType;
        Braridex.Helpers.UI.Hide(MainMenu);
        Braridex.Helpers.UI.Hide(Title);
        Braridex.Helpers.UI.Show(PlayerSelectMenu);
    }
}
