/*
 * Shared test base and the test cases for each menu job, from the main menu to the idle timer and
 * stingers. MenuTest resolves paths under MenuCanvas and turns panel IDs into panel names. It
 * reads the player list, settings and mixer from Game.instance, and checks scene loads against the
 * log. Each MenuTests test starts a scene and scripts timed input with the helpers that GameTest
 * provides. It then checks screens, selection and timing between Run steps, so the chosen Run
 * lengths place each assert just before or just after a deadline.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the menu-side tests read: the menu canvas's screens, the player panels, the selection.
/// </summary>
public abstract class MenuTest : GameTest
{
    /// <summary>
    /// Each UI script line selects a named button at 2.0 s and submits it at 2.1 s.
    /// </summary>
    protected const string Versus = "2.0, -, select, Versus Button";
    protected const string OpenSettings = "2.0, -, select, Settings Button";
    protected const string Submit = "2.1, -, submit";

    /// <summary>
    /// Paths are relative to MenuCanvas. A missing path makes Transform.Find return null, so the
    /// access throws rather than returning null.
    /// </summary>
    protected static GameObject Ui(string path) => GameObject.Find("MenuCanvas").transform.Find(path).gameObject;

    /// <summary>
    /// Panels are named from 1, so ID 0 reads "Player 1 Panel".
    /// </summary>
    protected static PlayerPanel.State Panel(int id) => Ui("PlayerSelectMenu/Player " + (id + 1) + " Panel").GetComponent<PlayerPanel>().PanelState;

    protected static string Selected => EventSystem.current.currentSelectedGameObject.name;

    protected static List<Player> Players => Game.instance.GetComponent<PlayerHandler>().Players;

    protected static SettingsHandler Settings => Game.instance.GetComponent<SettingsHandler>();

    /// <summary>
    /// NaN shows that the mixer does not expose the named parameter.
    /// </summary>
    protected static float Mixer(string name) => Assets.Mixer.GetFloat(name, out var value) ? value : float.NaN;

    /// <summary>
    /// Matches a whole log line, so a scene counts as loaded once it has loaded at any point since
    /// Start, even if another scene replaced it.
    /// </summary>
    protected bool Loaded(string scene) => LinesOf("scene").Contains("scene " + scene);
}

/// <summary>
/// One test per Menu-side job.
/// </summary>
public class MenuTests : MenuTest
{
    [Fact]
    public void MainMenu_ShowsAfterOneAndAHalfSecondsWithSurvivalSelected_HidesButtonsInExhibition_LoopsCameraEffects()
    {
        // Exhibition mode with a fixed seed, so the noise loop's timing repeats from run to run.
        Start("Menu", "--exhibition", "--seed", "3");
        // Input switched off (as the player select's 2 s wait leaves it) reads again with the menu's maps.
        Find<RewiredInputMapsService>().SetAllMapsDisabled();
        // The Accept held from 1.0 s is read at 1.4 s even though every map was disabled. The main
        // menu then appears between 1.4 and 1.6 s.
        Input("1.0, 1, Accept, press");
        Run(1.4f);
        Assert.True(Device(1).GetButton("Accept"));
        Assert.False(Ui("MainMenu").activeSelf);
        Run(0.2f);
        Assert.True(Ui("MainMenu").activeSelf);
        Assert.Equal("Survival Button", Selected);
        Assert.True(Ui("MainMenu/Versus Button").activeSelf);
        // Exhibition hides the Settings and Credits buttons, and the menu panel is sized to 250 by
        // 75.
        Assert.All(new[] { "Settings", "Credits" }, name => Assert.False(Ui("MainMenu/" + name + " Button").activeSelf));
        Assert.Equal(new Vector2(250, 75), Ui("MainMenu").GetComponent<RectTransform>().sizeDelta);

        // The opening noise burst eases out over 10 s, then the loop raises it again and again.
        int bursts = 0;
        float noise = AstervoidCameraEffects.NoiseIntensity;
        // Steps 3600 single frames. A frame counts as a burst when the noise rises by more than
        // 0.1 over the previous frame.
        for (int frame = 0; frame < 60 * 60; frame++) {
            Run(EngineHost.FrameDuration);
            if (AstervoidCameraEffects.NoiseIntensity > noise + 0.1f) bursts++;
            noise = AstervoidCameraEffects.NoiseIntensity;
        }
        Assert.InRange(bursts, 5, 25);
    }

    [Fact]
    public void MenuMusic_PlaysTheShuffledTunesInTurnForTheirLength_FadesTheSongName_ControlsScreenUsesLowPass()
    {
        Start("Menu");
        var songName = GameObject.Find("Music Text").GetComponent<Text>();
        // The song name is transparent at 3 s, fully shown at 5.5 s and faded out again at 14.5 s.
        Run(3f);
        Assert.Equal(0f, songName.color.a, 2);
        Run(2.5f);
        Assert.Equal(1f, songName.color.a, 2);
        Run(9f);
        Assert.Equal(0f, songName.color.a, 2);

        var source = GameObject.Find("MusicPlayer").GetComponent<AudioSource>();
        var played = new List<AudioClip> { source.clip };
        float end = 0;
        // The end time sums the clip lengths, so each check falls 0.2 s before the current tune
        // ends. At that point the same clip is still playing and its name is shown. 0.4 s later
        // the next clip is recorded.
        for (int i = 0; i < 3; i++) {
            end += source.clip.length;
            Run(end - 0.2f - Time.unscaledTime);
            Assert.Same(played[i], source.clip);
            Assert.True(source.isPlaying);
            Assert.Equal(source.clip.name, songName.text);
            Run(0.4f);
            played.Add(source.clip);
        }
        // The first three tunes are all different, and the fourth repeats the first, so the
        // shuffled order loops.
        Assert.Equal(new[] { "Menu Tune A", "Menu Tune B", "Menu Tune C" }, played.Take(3).Select(c => c.name).OrderBy(n => n));
        Assert.Same(played[0], played[3]);

        Start("DefaultControls");
        Run(0.1f);
        source = GameObject.Find("MusicPlayer").GetComponent<AudioSource>();
        Assert.Equal("Controls Tune", source.clip.name);
        Assert.True(source.isPlaying);
        Assert.Equal(2000f, source.GetComponent<AudioLowPassFilter>().cutoffFrequency);
    }

    [Fact]
    public void Join_MouseTestActionAndGamepadJoinUnderTheirIds_EscapeFromAnUnjoinedDeviceGoesBack()
    {
        Start("Menu");
        // A mouse click, the test action on device 0 and Accept on gamepad device 2 join IDs 0, 1
        // and 2 on devices 0, 1 and 2.
        Input(Versus, Submit, "3.0, 0, click, 0", "3.5, 0, Accept2ndPlayerForTesting, tap", "4.0, 2, Accept, tap");
        Run(4.5f);
        Assert.Equal(new[] { "PlayerJoinedEvent PlayerID=0", "PlayerJoinedEvent PlayerID=1", "PlayerJoinedEvent PlayerID=2" }, LinesOf("PlayerJoinedEvent"));
        Assert.Equal(new[] { 0, 1, 2 }, Players.Select(p => (int)p.InputDevice));
        Assert.Equal(new[] { 0, 1, 2 }, Players.Select(p => (int)p.ID));
        Assert.Equal(PlayerPanel.State.ShipSelect, Panel(2));
        Assert.True(Ui("PlayerSelectMenu/Player 3 Panel/Ship Select Panel").activeSelf);
        Assert.Equal(PlayerPanel.State.NotJoined, Panel(3));

        // Device 3 never joined, so its Escape leaves the player select for the title and main
        // menu.
        Input("5.0, 3, Escape, tap");
        Run(1f);
        Assert.False(Ui("PlayerSelectMenu").activeSelf);
        Assert.True(Ui("Title").activeSelf);
        Assert.True(Ui("MainMenu").activeSelf);
        Assert.Equal("Survival Button", Selected);
    }

    [Fact]
    public void ShipSelect_ConfirmedShipGivesShipFactionAndReadySprite_AllReadyWaitsTwoSecondsThenDeathmatchModeSelect()
    {
        Start("Menu");
        // Player 0 moves one card right to Striker and is ready at 4.0 s. Player 1 moves one card
        // left to Nomad and is ready at 4.5 s. Player 0's Escape at 5.5 s falls in the 2 s wait.
        Input(Versus, Submit, "3.0, 0, Accept, tap", "3.0, 1, Accept, tap",
            "3.5, 0, Move Horizontal, 1", "3.7, 0, Move Horizontal, 0", "4.0, 0, Accept, tap",
            "3.5, 1, Move Horizontal, -1", "3.7, 1, Move Horizontal, 0", "4.5, 1, Accept, tap",
            "5.5, 0, Escape, tap");
        Run(4.3f);
        Assert.Equal(PlayerPanel.State.Ready, Panel(0));
        Assert.Equal(PlayerPanel.State.ShipSelect, Panel(1));
        Assert.Equal("Striker", Players[0].ShipScriptableObject.Name);
        Assert.Equal("Red", Players[0].FactionScriptableObject.Name);
        Assert.Equal("Striker-Red", Ui("PlayerSelectMenu/Player 1 Panel/Ready Panel/Selected Ship").GetComponent<Image>().sprite.name);

        // At 6.4 s both ships and factions are set and Deathmatch is chosen because Red and Yellow
        // differ. The mode select is still hidden.
        Run(2.1f);
        Assert.Equal("Nomad", Players[1].ShipScriptableObject.Name);
        Assert.Equal("Yellow", Players[1].FactionScriptableObject.Name);
        Assert.Equal(Game.GameMode.Deathmatch, Game.instance.CurrentGameMode);
        Assert.False(Ui("GameModeSelectMenu").activeSelf);
        // The Escape at 5.5 s fell in the 2 s without input: the first player is still ready.
        Assert.Equal(PlayerPanel.State.Ready, Panel(0));

        // At 6.7 s, just past 2 s after the last ready, the mode select replaces the player
        // select.
        Run(0.3f);
        Assert.True(Ui("GameModeSelectMenu").activeSelf);
        Assert.False(Ui("PlayerSelectMenu").activeSelf);
        Assert.Equal("Deathmatch", Ui("GameModeSelectMenu/Game Mode Text").GetComponent<Text>().text);
    }

    [Fact]
    public void ModeSelect_ShowsTeamDeathmatchAndMatchup_BattleButtonStartsTheArenaThroughTheControlsScreenWhenShown()
    {
        Start("Menu");
        // Vanguard (Red), Striker (Red) and Falcon (Blue).
        Input(Versus, Submit, "3.0, 0, Accept, tap", "3.0, 1, Accept, tap", "3.0, 2, Accept, tap",
            "3.5, 1, Move Horizontal, 1", "3.7, 1, Move Horizontal, 0",
            "3.5, 2, Move Horizontal, 1", "3.7, 2, Move Horizontal, 0", "3.9, 2, Move Horizontal, 1", "4.1, 2, Move Horizontal, 0",
            "4.5, 0, Accept, tap", "4.5, 1, Accept, tap", "4.5, 2, Accept, tap",
            "7.0, -, submit");
        Run(6.9f);
        // With two Red ships and one Blue ship, the mode is Team Deathmatch. The matchup lists
        // each faction in its colour.
        Assert.Equal(Game.GameMode.TeamDeathmatch, Game.instance.CurrentGameMode);
        Assert.Equal("Team Deathmatch", Ui("GameModeSelectMenu/Game Mode Text").GetComponent<Text>().text);
        Assert.Equal("<color=#FF4C4C>Red</color> <size=30>vs.</size> <color=#598CFF>Blue</color>",
            Ui("GameModeSelectMenu/Matchup Text").GetComponent<Text>().text);
        Assert.Equal("Lets Battle Button", Selected);

        Run(0.2f);
        Assert.True(Loaded("DefaultControls"));
        // The controls screen loaded by 7.1 s, and the arena is in by 15.1 s. The players keep
        // their ID order and ships.
        Run(8f);
        Assert.True(Loaded("Arena"));
        Assert.Equal(new[] { "Vanguard", "Striker", "Falcon" }, Players.Select(p => p.ShipScriptableObject.Name));
        Assert.Equal(Game.GameMode.TeamDeathmatch, Game.instance.CurrentGameMode);

        // Without "show controls", straight to the arena.
        Start("Menu");
        Settings.ToggleShowControls(false);
        Input(Versus, Submit, "3.0, 0, Accept, tap", "3.0, 1, Accept, tap",
            "3.5, 1, Move Horizontal, 1", "3.7, 1, Move Horizontal, 0", "4.0, 0, Accept, tap", "4.0, 1, Accept, tap", "7.0, -, submit");
        // With show controls off, the 7.0 s submit loads the arena directly by 7.2 s.
        Run(7.2f);
        Assert.True(Loaded("Arena"));
        Assert.False(Loaded("DefaultControls"));
    }

    [Fact]
    public void Settings_TogglesAndSlidersAreSavedAndApplied_BackReturns_NextRunStartsWithThem()
    {
        Start("Menu");
        // The first left move turns show controls off. One left step lowers music to 0.9, then Sfx
        // and cloud particles are turned off. Escape on device 0 at 5.0 s backs out of the
        // settings.
        Input(OpenSettings, Submit,
            "2.5, -, move, left",
            "3.0, -, select, Music Toggle", "3.1, -, move, left",
            "3.5, -, select, Sfx Toggle", "3.6, -, submit",
            "4.0, -, select, Cloud Particles Toggle", "4.1, -, submit",
            "5.0, 0, Escape, tap");
        Run(4.5f);
        Assert.Equal("SFX OFF", Ui("Settings/Sfx Toggle/Label").GetComponent<Text>().text);
        Assert.False(Find<CloudParticlesConfig>().LitCloud.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("ShowControlsOn"));
        Assert.Equal(0, PlayerPrefs.GetInt("CloudParticlesOn"));
        Assert.Equal(0, PlayerPrefs.GetInt("SfxOn"));
        // Music volume 0.9 is saved and maps to -14.89. Sfx off puts the mixer at -80.
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("InitMusicVolume"), 4);
        Assert.Equal(-14.89f, Mixer("MusicVolume"), 2);
        Assert.Equal(-80f, Mixer("SfxVolume"));

        Run(1f);
        Assert.False(Ui("Settings").activeSelf);
        Assert.True(Ui("MainMenu").activeSelf);
        Assert.Equal("Survival Button", Selected);

        // As the program does at the end of a run.
        PlayerPrefs.Save();
        Start("Menu");
        // After one short step the settings and mixer already show the saved values.
        Run(0.1f);
        Assert.False(Settings.ShowControlsOn);
        Assert.False(Settings.CloudParticlesOn);
        Assert.False(Settings.SfxOn);
        Assert.True(Settings.MusicOn);
        Assert.Equal(0.9f, Settings.InitMusicVolume, 4);
        Assert.Equal(-14.89f, Mixer("MusicVolume"), 2);
        Assert.Equal(-80f, Mixer("SfxVolume"));
    }

    [Fact]
    public void Credits_EscapePressesTheBackButton()
    {
        Start("Menu");
        // Credits opens at 2.1 s and hides the title. Device 1 never joined, but its Escape at 3.0
        // s still backs out.
        Input("2.0, -, select, Credits Button", "2.1, -, submit", "3.0, 1, Escape, tap");
        Run(2.5f);
        Assert.True(Ui("Credits").activeSelf);
        Assert.False(Ui("Title").activeSelf);
        Run(1f);
        Assert.False(Ui("Credits").activeSelf);
        Assert.True(Ui("Title").activeSelf);
        Assert.True(Ui("MainMenu").activeSelf);
        Assert.Equal("Survival Button", Selected);
    }

    [Fact]
    public void BuildNumber_TheVersionResourceShowsUnderTheTitle()
    {
        Start("Menu");
        Run(0.1f);
        // The title text holds the game name followed by the build number at size 100.
        Assert.Equal("ARENA SHOOTER\n <size=100>Build #123</size>", Ui("Title").GetComponent<Text>().text);
    }

    [Fact]
    public void Idle_CursorHidesAfterFiveSecondsAndShowsOnUse_ExhibitionLoadsDemoModeAfter120SecondsWithoutInput()
    {
        Start("Menu", "--exhibition");
        // The cursor hides 5 to 6 s after start and shows again on the mouse move at 8.0 s. The
        // Accept at 100 s restarts the 120 s exhibition count, so the demo loads between 218.8 and
        // 220.3 s.
        Input("8.0, 0, mouse, 100 100", "100.0, 2, Accept, tap");
        Run(5f);
        Assert.True(Cursor.visible);
        Run(1f);
        Assert.False(Cursor.visible);
        Run(2.8f);
        Assert.True(Cursor.visible);

        Run(210f);
        Assert.False(Loaded("DemoMode"));
        Run(1.5f);
        Assert.True(Loaded("DemoMode"));
    }

    [Fact]
    public void Stingers_WarningMovesOnAfter14Point7Seconds_StoryTypesOutAndConfirmsBackToMenu()
    {
        Start("Warning");
        // The warning moves to the menu somewhere between 14.6 and 16.3 s.
        Run(14.6f);
        Assert.False(Loaded("Menu"));
        Run(1.7f);
        Assert.True(Loaded("Menu"));

        Start("DemoMode");
        Input("1.0, 1, Accept, tap", "6.0, 0, click, 0");
        var story = GameObject.Find("Story Canvas").transform.Find("Story Text").GetComponent<Text>();
        var back = GameObject.Find("Story Canvas").transform.Find("Back Text").gameObject;
        // At 1.0 s the story is partly typed, with at least five characters shown and five left.
        // It is a prefix of the full text.
        Run(1f);
        Assert.InRange(story.text.Length, 5, DemoModeScene.Story.Length - 5);
        Assert.StartsWith(story.text, DemoModeScene.Story);
        Assert.False(back.activeSelf);
        // The back prompt shows by 1.1 s. The whole story is typed by 5.9 s, and the click at 6.0
        // s returns to the menu by 6.1 s.
        Run(0.1f);
        Assert.True(back.activeSelf);
        Run(4.8f);
        Assert.Equal(DemoModeScene.Story, story.text);
        Assert.False(Loaded("Menu"));
        Run(0.2f);
        Assert.True(Loaded("Menu"));
    }
}
