/*
 * Scenario tests for the menu's rules and edge cases. Each test restarts a scene with Start,
 * queues timed input with Input and advances game time with Run. It then reads player panels, the
 * player list, settings, mixer values and the scene log through the MenuTest helpers. Because each
 * Run continues from where the last one stopped, the asserts fall between scripted input times: a
 * check at 6.8 s sees what input up to 6.5 s produced. Later Start calls reset the scene, so one
 * test can cover several runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and error paths under the menu jobs: join, ship select, mode select, survival start,
/// settings, stingers and the exhibition mode.
/// </summary>
public class MenuRulesTests : MenuTest
{
    [Fact]
    public void Join_OncePerDevice_FreedIdGoesToTheNextDevice_EscapeFromAJoinedDeviceOnlyDropsIt()
    {
        Start("Menu");
        // Device 0 joins twice, once with a click and once with the test action that takes ID 1
        // for device 1. Its repeated click and test action at 3.6 and 3.8 s add nothing. Device
        // 1's Escape at 4.0 s drops only ID 1, and device 3 then takes the freed ID.
        Input(Versus, Submit, "3.0, 0, click, 0", "3.2, 0, Accept2ndPlayerForTesting, tap", "3.4, 2, Accept, tap",
            "3.6, 0, click, 0", "3.8, 0, Accept2ndPlayerForTesting, tap",
            "4.0, 1, Escape, tap",
            "4.5, 3, Accept, tap");
        Run(5f);
        // Each join line ends in the joined ID's digit, so subtracting '0' gives 0, 1, 2 and then
        // 1 again for device 3.
        Assert.Equal(new[] { 0, 1, 2, 1 }, LinesOf("PlayerJoinedEvent").Select(line => line.Last() - '0'));
        // The pairs are (ID, device): after ID 1 is dropped, the list keeps IDs 0 and 2 first and
        // appends ID 1, now on device 3.
        Assert.Equal(new[] { (0, 0), (2, 2), (1, 3) }, Players.Select(p => ((int)p.ID, (int)p.InputDevice)));
        Assert.Equal(PlayerPanel.State.ShipSelect, Panel(1));
        Assert.Equal(PlayerPanel.State.NotJoined, Panel(3));
        Assert.True(Ui("PlayerSelectMenu").activeSelf);
    }

    [Fact]
    public void ShipSelect_OneReadyPlayerDoesNotStartAVersus_TakenShipIsRefused_EscapeOnReadyFreesIt()
    {
        Start("Menu");
        // Player 0 confirms the first card at 3.5 s. At 6.5 s player 1 tries the same card and is
        // refused. Player 0's Escape at 9.0 s frees it, and player 1's Accept at 9.5 s takes it.
        Input(Versus, Submit, "3.0, 0, Accept, tap", "3.5, 0, Accept, tap",
            "6.0, 1, Accept, tap", "6.5, 1, Accept, tap",
            "9.0, 0, Escape, tap", "9.5, 1, Accept, tap");
        // At 6.8 s player 1's refused Accept is in, and player 0 has been ready alone for over 3 s
        // without any mode select.
        Run(6.8f);
        Assert.Equal(PlayerPanel.State.Ready, Panel(0));
        Assert.False(Ui("GameModeSelectMenu").activeSelf);
        Assert.Equal(PlayerPanel.State.ShipSelect, Panel(1));
        Assert.Null(Players[1].ShipScriptableObject);
        var vanguard = Ui("PlayerSelectMenu/Player 2 Panel/Ship Select Panel/Selectable Ship Holder/Ship Card Vanguard").GetComponent<SelectableShip>();
        Assert.False(vanguard.IsAvailable);
        // A taken card's sprite is dimmed to grey at 0.2 on each colour channel.
        Assert.Equal(new Color(.2f, .2f, .2f, 1f), vanguard.ShipSprite.color);

        // At 9.1 s player 0's Escape has set the panel back to ship select and cleared the ship.
        Run(2.3f);
        Assert.Equal(PlayerPanel.State.ShipSelect, Panel(0));
        Assert.Null(Players[0].ShipScriptableObject);
        Assert.True(vanguard.IsAvailable);
        // At 9.6 s the 9.5 s Accept has gone through. The player select stays up because two ready
        // players still wait 2 s.
        Run(0.5f);
        Assert.Equal(PlayerPanel.State.Ready, Panel(1));
        Assert.Equal("Vanguard", Players[1].ShipScriptableObject.Name);
        Assert.True(Ui("PlayerSelectMenu").activeSelf);

        // Three join, two are ready and waiting; one backs out: the other's label flashes anew (0.6 s on).
        Start("Menu");
        // Player 1 moves one card right so that it does not pick player 0's card. Player 1's
        // Escape at 4.3 s leaves player 0 the only ready player.
        Input(Versus, Submit, "3.0, 0, Accept, tap", "3.0, 1, Accept, tap", "3.0, 2, Accept, tap",
            "3.5, 1, Move Horizontal, 1", "3.7, 1, Move Horizontal, 0", "4.0, 0, Accept, tap", "4.0, 1, Accept, tap", "4.3, 1, Escape, tap");
        // At 4.8 s, 0.5 s after the Escape, the restarted flash still has the label on.
        Run(4.8f);
        Assert.Equal((PlayerPanel.State.Ready, PlayerPanel.State.ShipSelect), (Panel(0), Panel(1)));
        Assert.True(Ui("PlayerSelectMenu/Player 1 Panel/Ready Panel/Waiting Label").activeSelf);
    }

    [Fact]
    public void ModeSelect_EscapeGoesBackToAnEmptyPlayerSelect_OneSharedFactionShowsAlone()
    {
        Start("Menu");
        // Vanguard (Red) and Falcon (Blue); after Escape (the panels keep their cards), Vanguard and Striker (both Red).
        Input(Versus, Submit, "3.0, 0, Accept, tap", "3.0, 1, Accept, tap",
            "3.5, 1, Move Horizontal, 1", "3.7, 1, Move Horizontal, 0", "3.9, 1, Move Horizontal, 1", "4.1, 1, Move Horizontal, 0",
            "4.5, 0, Accept, tap", "4.5, 1, Accept, tap",
            "7.0, 0, Escape, tap",
            "8.0, 0, Accept, tap", "8.0, 1, Accept, tap",
            "8.5, 1, Move Horizontal, -1", "8.7, 1, Move Horizontal, 0",
            "9.0, 0, Accept, tap", "9.0, 1, Accept, tap");
        // Both players are ready at 4.5 s. At 6.9 s the mode select is up, and the Escape at 7.0 s
        // has not yet been read.
        Run(6.9f);
        Assert.True(Ui("GameModeSelectMenu").activeSelf);
        Run(0.2f);
        Assert.False(Ui("GameModeSelectMenu").activeSelf);
        Assert.True(Ui("PlayerSelectMenu").activeSelf);
        Assert.Empty(Players);
        Assert.All(Enumerable.Range(0, 4), id => Assert.Equal(PlayerPanel.State.NotJoined, Panel(id)));

        // At 11.2 s, 2.2 s after both readied again at 9.0 s, the mode select is back.
        Run(4.2f);
        Assert.True(Ui("GameModeSelectMenu").activeSelf);
        Assert.Equal("Team Deathmatch", Ui("GameModeSelectMenu/Game Mode Text").GetComponent<Text>().text);
        // Two Red ships give a team mode, and the matchup names the single faction with no "vs."
        // part.
        Assert.Equal("<color=#FF4C4C>Red</color>", Ui("GameModeSelectMenu/Matchup Text").GetComponent<Text>().text);
    }

    [Fact]
    public void Survival_ReadyStartsTheControlsScreenAfterOneAndAHalfSeconds_EscapeCallsItOff_WithoutShowControlsTheArena()
    {
        Start("Menu");
        // The submit at 2.0 s presses the main menu's initially selected Survival button. The
        // Escape at 4.0 s cancels the start due 1.5 s after the 3.5 s ready. The player readies
        // again at 6.0 s.
        Input("2.0, -, submit", "3.0, 0, Accept, tap", "3.5, 0, Accept, tap", "4.0, 0, Escape, tap", "6.0, 0, Accept, tap");
        // At 5.8 s the first countdown would have been due at 5.0 s, but the player is back in
        // ship select and nothing has loaded.
        Run(5.8f);
        Assert.Equal((Game.GameMode.Survival, Game.GameType.Singleplayer), (Game.instance.CurrentGameMode, Game.instance.CurrentGameType));
        Assert.Equal(PlayerPanel.State.ShipSelect, Panel(0));
        // At 7.3 s, 1.3 s after the second ready, the controls screen is not loaded yet. It has
        // loaded by 7.8 s.
        Run(1.5f);
        Assert.Equal(PlayerPanel.State.Ready, Panel(0));
        Assert.False(Loaded("DefaultControls"));
        Run(0.5f);
        Assert.True(Loaded("DefaultControls"));

        Start("Menu");
        Settings.ToggleShowControls(false);
        // A ready panel without a waiting label (it is optional) starts the round as well.
        Ui("PlayerSelectMenu/Player 1 Panel/Ready Panel").GetComponent<ReadyPanel>().WaitingLabel = null;
        Input("2.0, -, submit", "3.0, 0, Accept, tap", "3.5, 0, Accept, tap");
        // Ready at 3.5 s, so by 5.3 s the 1.5 s countdown has run out and has gone straight to the
        // arena.
        Run(5.3f);
        Assert.True(Loaded("Arena"));
        Assert.False(Loaded("DefaultControls"));
    }

    [Fact]
    public void Volumes_OffIsTheFloor_OnAgainRestoresTheSlider_SfxSetsThreeGroups()
    {
        Start("Menu");
        // Three left moves on the Music Toggle lower the music volume from 1.0 to 0.7. Submits
        // then turn music off at 3.0 s, Sfx off at 3.6 s, Sfx on again at 4.0 s and music on at
        // 4.6 s.
        Input(OpenSettings, Submit,
            "2.5, -, select, Music Toggle", "2.6, -, move, left", "2.7, -, move, left", "2.8, -, move, left",
            "3.0, -, submit",
            "3.5, -, select, Sfx Toggle", "3.6, -, submit",
            "4.0, -, submit",
            "4.5, -, select, Music Toggle", "4.6, -, submit");
        string[] sfx = { "SfxVolume", "ExplosionsVolume", "VoicesVolume" };
        Run(3.4f);
        // Off puts the mixer at the -80 floor but keeps the stored 0.7 for when music comes back
        // on. The slider shows 0 while music is off.
        Assert.Equal(-80f, Mixer("MusicVolume"));
        Assert.Equal(0.7f, Settings.InitMusicVolume, 4);
        Assert.Equal("MUSIC OFF", Ui("Settings/Music Toggle/Label").GetComponent<Text>().text);
        Assert.Equal(0f, Ui("Settings/Music Slider").GetComponent<Slider>().value);
        Run(0.5f);
        Assert.All(sfx, name => Assert.Equal(-80f, Mixer(name)));
        Run(1f);
        // Sfx on at full volume maps to -1.94 in all three groups. Music's restored 0.7 maps to
        // -17.08.
        Assert.All(sfx, name => Assert.Equal(-1.94f, Mixer(name), 2));
        Assert.Equal(-17.08f, Mixer("MusicVolume"), 2);
        Assert.Equal(0.7f, Ui("Settings/Music Slider").GetComponent<Slider>().value, 4);
    }

    [Fact]
    public void Sliders_StepByATenthBetweenZeroAndOne_StepsWhileOffAreDropped_ResetTurnsAllOnAndSaysSoForFiveSeconds()
    {
        Start("Menu");
        // The left move at 2.2 s lands on the settings screen's initial selection and turns show
        // controls off. The music toggle is turned off at 4.1 s, and the reset is pressed at 5.1
        // s.
        Input(OpenSettings, Submit, "2.2, -, move, left", "2.5, -, select, Sfx Toggle", "4.0, -, select, Music Toggle", "4.1, -, submit",
            "5.0, -, select, Reset Button", "5.1, -, submit");
        Run(2.6f);
        Assert.False(Settings.ShowControlsOn);
        // At 1.0 a right step is dropped, so the volume stays at 1. One left step gives 0.9, and
        // eleven more stop at 0, which maps to the -80 floor.
        EngineHost.Move(MoveDirection.Right);
        Assert.Equal(1f, Settings.InitSfxVolume);
        EngineHost.Move(MoveDirection.Left);
        Assert.Equal(0.9f, Settings.InitSfxVolume, 4);
        for (int i = 0; i < 11; i++) EngineHost.Move(MoveDirection.Left);
        Assert.Equal(0f, Settings.InitSfxVolume);
        Assert.Equal(-80f, Mixer("SfxVolume"));

        Run(1.6f);
        Assert.False(Settings.MusicOn);
        // Music is off, so these steps leave its stored volume at 1.
        EngineHost.Move(MoveDirection.Left);
        EngineHost.Move(MoveDirection.Left);
        Assert.Equal(1f, Settings.InitMusicVolume);

        Run(1f);
        var resetText = Ui("Settings/Reset Button/Text").GetComponent<Text>();
        Assert.Equal("RESET OK!", resetText.text);
        Assert.True(Settings.ShowControlsOn && Settings.MusicOn && Settings.SfxOn && Settings.CloudParticlesOn && Settings.CameraEffectsOn);
        Assert.Equal(1f, Settings.InitMusicVolume);
        Assert.Equal(1f, Settings.InitSfxVolume);
        Assert.Equal(1f, PlayerPrefs.GetFloat("InitSfxVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowControlsOn"));
        Assert.Equal(-1.94f, Mixer("SfxVolume"), 2);
        // Reset at 5.1 s: the label still reads "RESET OK!" at 10.0 s and is back to "RESET" at
        // 10.2 s.
        Run(4.8f);
        Assert.Equal("RESET OK!", resetText.text);
        Run(0.2f);
        Assert.Equal("RESET", resetText.text);
    }

    [Fact]
    public void CloudParticles_AFrameRateAveragingUnder27TurnsThemOff()
    {
        Start("Menu");
        Run(3f);
        Assert.True(Settings.CloudParticlesOn);
        // Longer frames of game time, as the handler measures them: 30, then 25 frames a second.
        Time.timeScale = 2f;
        Run(4f);
        Assert.True(Settings.CloudParticlesOn);
        Time.timeScale = 2.4f;
        Run(4f);
        Assert.False(Settings.CloudParticlesOn);
        Assert.Equal(0, PlayerPrefs.GetInt("CloudParticlesOn"));
        Assert.False(Find<CloudParticlesConfig>().LitCloud.activeSelf);
    }

    [Fact]
    public void Stingers_InputCountsOnlyAfterOneSecond_ControlsScreenMovesOnAfterSevenSeconds()
    {
        Start("Warning");
        // The Accept at 0.5 s falls inside the first second and is ignored. The click at 2.0 s
        // starts the move to the menu, which loads between 3.3 and 3.7 s.
        Input("0.5, 1, Accept, tap", "2.0, 0, click, 0");
        Run(3.3f);
        Assert.False(Loaded("Menu"));
        Run(0.4f);
        Assert.True(Loaded("Menu"));

        // Input shortly before the timer is due: the timer does not start the transition once more.
        Start("Warning");
        // The input at 14.3 s starts the transition. A single "Boost Impulse" source at 14.9 s
        // shows that the timer did not start it a second time.
        Input("14.3, 1, Accept, tap");
        Run(14.9f);
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "Boost Impulse");

        Start("DefaultControls");
        // The controls screen loads the arena between 6.9 and 7.6 s.
        Run(6.9f);
        Assert.False(Loaded("Arena"));
        Run(0.7f);
        Assert.True(Loaded("Arena"));
    }

    [Fact]
    public void DemoMode_OnlyInExhibitionMode_AMouseClickRestartsTheCount()
    {
        Start("Menu");
        // Without the exhibition flag, 125 s of no input never load the demo.
        Run(125f);
        Assert.False(Loaded("DemoMode"));

        Start("Menu", "--exhibition");
        // The click at 60 s restarts the 120 s count, so the demo loads between 179.8 and 180.2 s.
        Input("60.0, 0, click, 0");
        Run(179.8f);
        Assert.False(Loaded("DemoMode"));
        Run(0.4f);
        Assert.True(Loaded("DemoMode"));
    }
}
