/*
 * Builds the main menu scene in code and wires its screens together. Build creates the camera, an
 * event system, and a canvas holding the title and main menu. It then adds the player select and
 * mode select screens, which refer to each other, the settings and credits screens, the menu music
 * and the Menu controller. Settings and credits are opened and closed by button listeners calling
 * the Screens helpers. The survival and versus buttons instead carry a GameModeButtonBehaviour
 * holding the mode, the type and the screens involved.
 */
using System.Collections.Generic;
using System.Linq;
using Screens = Braridex.Helpers.UI;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.GameObjectBuilder;

namespace Example
{
    public static class MenuScene
    {
        public static void Build()
        {
            var camera = Camera().gameObject;
            camera.AddComponent<ProCamera2D>();
            camera.AddComponent<ProCamera2DTransitionsFX>();
            var eventSystem = Object("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<EventSystemBehaviour>();

            // ToggleUI sits on the canvas root, and every screen below is parented to it.
            var canvas = UI("MenuCanvas", null);
            canvas.AddComponent<ToggleUI>();
            var root = canvas.transform;
            var title = Text("Title", root, "ARENA SHOOTER").gameObject;
            title.AddComponent<BuildText>();

            var mainMenu = UI("MainMenu", root, false);
            var survival = Button("Survival Button", mainMenu.transform, "SURVIVAL");
            var versus = Button("Versus Button", mainMenu.transform, "VERSUS");
            var settingsButton = Button("Settings Button", mainMenu.transform, "SETTINGS");
            var creditsButton = Button("Credits Button", mainMenu.transform, "CREDITS");

            // Player select must exist before ModeSelect, which stores it. The player select menu
            // is then pointed at the mode select, main menu and title, so the two screens refer to
            // each other.
            var playerSelect = PlayerSelect(root);
            var modeSelect = ModeSelect(root, playerSelect);
            var playerSelectMenu = playerSelect.GetComponent<PlayerSelectMenu>();
            playerSelectMenu.GameModeSelectMenu = modeSelect;
            playerSelectMenu.MainMenu = mainMenu;
            playerSelectMenu.Title = title;
            // Survival pairs Survival mode with a single player; Versus pairs Deathmatch with
            // several. Both buttons receive the same main menu, title and player select screen.
            ModeButton(survival, Game.GameMode.Survival, Game.GameType.Singleplayer, mainMenu, title, playerSelect);
            ModeButton(versus, Game.GameMode.Deathmatch, Game.GameType.Multiplayer, mainMenu, title, playerSelect);
            // No PauseSystem is passed, so this settings screen's back button returns to mainMenu.
            var settings = Settings(root, mainMenu);
            var credits = UI("Credits", root, false);
            credits.AddComponent<CreditsMenu>();
            var creditsBack = Button("Credits Back Button", credits.transform, "BACK");
            Text("Credits Text", credits.transform, "MADE WITH CARE BY A SMALL TEAM");

            // The music UI and the music system share one object. The system is given the UI,
            // whose music text starts empty.
            var musicUI = Object("MenuMusicSystem").AddComponent<MenuMusicSystemUI>();
            musicUI.NowPlayingText = Text("Now Playing", root, "NOW PLAYING");
            musicUI.MusicText = Text("Music Text", root, "");
            var music = musicUI.gameObject.AddComponent<MenuMusicSystem>();
            music.MenuMusicSystemUI = musicUI;
            music.AudioMixer = Assets.Mixer;
            // Three menu tunes of 90, 75 and 60 seconds.
            music.MenuTunes = new List<AudioClip> { Art.Clip("Menu Tune A", 90f), Art.Clip("Menu Tune B", 75f), Art.Clip("Menu Tune C", 60f) };

            var menu = Object("Menu").AddComponent<Menu>();
            menu.MainMenu = mainMenu;
            // Settings and credits are the buttons the menu hides in exhibition mode.
            menu.ExhibitionModeButtonsToHide = new List<Button> { settingsButton, creditsButton };
            menu.Astervoid2000Clip = Art.Clip("Announcer", 2f);
            Object("ShowHideMouseCursor").AddComponent<ShowHideMouseCursor>();
            Object("DemoModeCheck").AddComponent<DemoModeCheck>();
            var clouds = Object("Cloud Particles").AddComponent<CloudParticlesConfig>();
            // The lit cloud is a child of the Cloud Particles object, with a ParticleSystem added
            // directly.
            clouds.LitCloud = Object("Lit Cloud", clouds.transform);
            clouds.LitCloud.AddComponent<ParticleSystem>();

            // Settings hides only the main menu and leaves the title up. Its way back is
            // SettingsBackButtonBehaviour, not a listener here.
            settingsButton.onClick.AddListener(() =>
            {
                Screens.Hide(mainMenu);
                Screens.ShowAndSelect(settings);
            });
            // Credits hides the title as well, so the back listener below must show both again.
            creditsButton.onClick.AddListener(() =>
            {
                Screens.Hide(mainMenu);
                Screens.Hide(title);
                Screens.ShowAndSelect(credits);
            });
            // Reverses the credits listener, showing the title before the main menu, then calls
            // ResetSceneToSurvival on the Menu captured from above.
            creditsBack.onClick.AddListener(() =>
            {
                Screens.Hide(credits);
                Screens.Show(title);
                Screens.Show(mainMenu);
                menu.ResetSceneToSurvival();
            });
        }

        static void ModeButton(Button button, Game.GameMode mode, Game.GameType type, GameObject mainMenu, GameObject title, GameObject playerSelect)
        {
            // The mode and type go into the button's behaviour first, then the three screens it is
            // given.
            var behaviour = button.gameObject.AddComponent<GameModeButtonBehaviour>();
            (behaviour.GameMode, behaviour.GameType) = (mode, type);
            (behaviour.MainMenu, behaviour.Title, behaviour.PlayerSelectMenu) = (mainMenu, title, playerSelect);
        }

        /// <summary>
        /// Four panels with IDs 0 to 3, handed to the animations in the same order as Player0Panel
        /// to Player3Panel.
        /// </summary>
        static GameObject PlayerSelect(Transform root)
        {
            var playerSelect = UI("PlayerSelectMenu", root, false);
            playerSelect.AddComponent<PlayerSelectMenu>();
            var panels = Enumerable.Range(0, 4).Select(i => PlayerPanel(playerSelect.transform, i)).ToArray();
            var animations = playerSelect.AddComponent<PlayerSelectMenuAnimations>();
            animations.Player0Panel = panels[0];
            animations.Player1Panel = panels[1];
            animations.Player2Panel = panels[2];
            animations.Player3Panel = panels[3];
            return playerSelect;
        }

        static GameObject PlayerPanel(Transform parent, int id)
        {
            // Named from the one-based number: ID 0 becomes "Player 1 Panel".
            var go = UI("Player " + (id + 1) + " Panel", parent);
            var background = go.AddComponent<Image>();
            // A white background at 10% opacity.
            background.color = new Color(1, 1, 1, 0.1f);
            var panel = go.AddComponent<PlayerPanel>();
            panel.PlayerPanelBackground = background;
            panel.PlayerLabel = Text("Player Label", go.transform, "");
            // SetPlayerPanelID runs once the background and label are assigned, before the join,
            // ship select and ready sub-panels are built.
            panel.SetPlayerPanelID(id);
            panel.JoinPanel = UI("Join Panel", go.transform);
            Text("Join Text", panel.JoinPanel.transform, "PRESS A TO JOIN");

            panel.ShipSelectPanel = UI("Ship Select Panel", go.transform, false);
            var controls = UI("Ship Select Controls", panel.ShipSelectPanel.transform);
            Button("Select Ship Button", controls.transform, "SELECT SHIP");
            var holder = UI("Selectable Ship Holder", panel.ShipSelectPanel.transform);
            var shipHolder = holder.AddComponent<SelectableShipHolder>();
            // One card per entry in Assets.Ships, added to SelectableShips in that order. Add
            // relies on SelectableShips already being a list on a freshly added holder.
            foreach (var ship in Assets.Ships)
            {
                var card = UI("Ship Card " + ship.Name, holder.transform).AddComponent<SelectableShip>();
                card.ShipScriptableObject = ship;
                card.Background = Image("Background", card.transform);
                card.ShipSprite = Image("Ship Sprite", card.transform);
                card.NameText = Text("Name", card.transform, "");
                shipHolder.SelectableShips.Add(card);
            }

            panel.ReadyPanel = UI("Ready Panel", go.transform, false);
            var ready = panel.ReadyPanel.AddComponent<ReadyPanel>();
            var readyTransform = panel.ReadyPanel.transform;
            panel.ReadyPanelBackground = Image("Ready Background", readyTransform);
            // The ready background is black at 50% opacity.
            panel.ReadyPanelBackground.color = new Color(0, 0, 0, 0.5f);
            ready.SelectedShipSpriteImage = Image("Selected Ship", readyTransform);
            ready.WaitingLabel = Text("Waiting Label", readyTransform, "WAITING FOR OTHER PLAYERS").gameObject;
            Text("Ready Text", readyTransform, "READY");
            // Two particle systems, faction first and shadow second.
            ready.ParticleSystems = new[]
            {
                Object("Faction Particles", readyTransform).AddComponent<ParticleSystem>(),
                Object("Shadow Particles", readyTransform).AddComponent<ParticleSystem>(),
            };
            // The ready panel gets the holder GameObject, not its SelectableShipHolder component.
            ready.SelectableShipHolder = holder;
            return go;
        }

        static GameObject ModeSelect(Transform root, GameObject playerSelect)
        {
            // The mode select screen starts with empty mode and matchup texts and keeps the player
            // select screen. Its battle button carries LetsBattleButtonBehaviour.
            var go = UI("GameModeSelectMenu", root, false);
            var modeSelect = go.AddComponent<GameModeSelectMenu>();
            modeSelect.GameModeText = Text("Game Mode Text", go.transform, "");
            modeSelect.MatchupText = Text("Matchup Text", go.transform, "");
            modeSelect.PlayerSelectMenu = playerSelect;
            Button("Lets Battle Button", go.transform, "LET'S BATTLE!").gameObject.AddComponent<LetsBattleButtonBehaviour>();
            return go;
        }

        // The settings screen, for the main menu or, with its PauseSystem, for the arena's pause menu.
        internal static GameObject Settings(Transform root, GameObject previousMenu, PauseSystem pauseSystem = null)
        {
            var go = UI("Settings", root, false);
            go.AddComponent<SettingsMenu>();
            var t = go.transform;
            // One Menu Move clip is created and shared by every control on this screen.
            var moveClip = Art.Clip("Menu Move", 0.2f);

            var controls = UI("Show Controls Toggle", t).AddComponent<ShowControlsToggleBehaviour>();
            controls.MenuMoveClip = moveClip;
            var clouds = UI("Cloud Particles Toggle", t).AddComponent<CloudParticlesToggleBehaviour>();
            clouds.MenuMoveClip = moveClip;
            var effects = UI("Camera Effects Toggle", t).AddComponent<Toggle>();
            // Reads the camera effects setting once, when the screen is built, and looks up the
            // SettingsHandler again on each change. Game.instance must already exist when Settings
            // runs.
            effects.isOn = Game.instance.GetComponent<SettingsHandler>().CameraEffectsOn;
            effects.onValueChanged.AddListener(on => Game.instance.GetComponent<SettingsHandler>().ToggleCameraEffects(on));

            var musicToggle = UI("Music Toggle", t);
            musicToggle.AddComponent<Toggle>();
            Text("Label", musicToggle.transform, "MUSIC ON");
            var musicSlider = UI("Music Slider", t).AddComponent<Slider>();
            musicSlider.gameObject.AddComponent<MusicSliderBehaviour>();
            // The music toggle behaviour gets its slider, the shared move clip and the settings
            // root.
            var music = musicToggle.AddComponent<MusicToggleBehaviour>();
            music.MusicSlider = musicSlider;
            music.MenuMoveClip = moveClip;
            music.SettingsMenu = go;

            var sfxToggle = UI("Sfx Toggle", t);
            sfxToggle.AddComponent<Toggle>();
            Text("Label", sfxToggle.transform, "SFX ON");
            var sfxSlider = UI("Sfx Slider", t).AddComponent<Slider>();
            // The sfx slider has its own adjust clip. The sfx toggle matches the music toggle but
            // also gets an accept clip.
            sfxSlider.gameObject.AddComponent<SfxSliderBehaviour>().MenuVolumeAdjustClip = Art.Clip("Menu Volume Adjust", 0.2f);
            var sfx = sfxToggle.AddComponent<SfxToggleBehaviour>();
            sfx.SfxSlider = sfxSlider;
            sfx.MenuMoveClip = moveClip;
            sfx.MenuAcceptClip = Art.Clip("Menu Accept", 0.3f);
            sfx.SettingsMenu = go;

            // Reset receives the GameObject of every toggle and slider built above, so a new
            // setting needs its control added here too.
            var reset = Button("Reset Button", t, "RESET").gameObject.AddComponent<SettingsResetButtonBehaviour>();
            reset.MenuResetClip = Art.Clip("Menu Reset", 0.5f);
            reset.MenuMoveClip = moveClip;
            reset.ControlsToggle = controls.gameObject;
            reset.CloudToggle = clouds.gameObject;
            reset.EffectsToggle = effects.gameObject;
            reset.MusicToggle = musicToggle;
            reset.MusicSlider = musicSlider.gameObject;
            reset.SfxToggle = sfxToggle;
            reset.SfxSlider = sfxSlider.gameObject;

            // Back returns to previousMenu. PauseSystem stays null when MenuScene.Build calls this
            // and is set only by a caller that passes one.
            var back = Button("Settings Back Button", t, "BACK").gameObject.AddComponent<SettingsBackButtonBehaviour>();
            back.PreviousMenuGameObject = previousMenu;
            back.PauseSystem = pauseSystem;
            back.SettingsCanvas = go;
            back.MenuMoveClip = moveClip;
            back.MenuAcceptClip = Art.Clip("Menu Accept", 0.3f);
            return go;
        }
    }
}
