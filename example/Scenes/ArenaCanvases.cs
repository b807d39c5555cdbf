/*
 * Builds the arena's canvases as plain object trees and wires each canvas component's fields to
 * the children it creates. Top-level canvases are root objects with a null parent. Windows,
 * counters and modals that the components reveal later are created inactive. The small helpers
 * wrap GameObjectBuilder so every piece is a UI object, and PauseSystem is built apart from Build.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.ArenaPrefabs;

namespace Example
{
    // The Arena's UI: countdown, survival HUD, score screens, progress, pause menu.
    public static class ArenaCanvases
    {
        /// <summary>
        /// A null parent makes a root object, which is how each top-level canvas is created.
        /// </summary>
        static GameObject Ui(string name, GameObject parent, bool active = true) => GameObjectBuilder.UI(name, parent?.transform, active);

        /// <summary>
        /// Unlike Ui, Label and Picture need a parent.
        /// </summary>
        static Text Label(string name, GameObject parent, string text = "", bool active = true) =>
            GameObjectBuilder.Text(name, parent.transform, text, active);

        static Image Picture(string name, GameObject parent, bool active = true) => GameObjectBuilder.Image(name, parent.transform, null, active);

        /// <summary>
        /// Makes a label that carries scale and text-opacity tweeners, used for score and winner
        /// text.
        /// </summary>
        static Text Tweened(string name, GameObject parent, string text = "")
        {
            var label = Label(name, parent, text);
            label.gameObject.AddComponent<UIScaleTweener>();
            label.gameObject.AddComponent<UITextOpacityTweener>();
            return label;
        }

        internal static Image Bar(string side, GameObject parent)
        {
            var bar = Picture("Storm Bar " + side, parent);
            // Alpha 0 keeps the bar invisible until something raises it.
            bar.color = new Color(1f, 0.2f, 0.2f, 0f);
            return bar;
        }

        /// <summary>
        /// The behaviour T goes on the button's own object and is passed through Clips.
        /// </summary>
        static Button Button<T>(string name, GameObject parent, string label) where T : Component
        {
            var button = GameObjectBuilder.Button(name, parent.transform, label);
            Clips(button.gameObject.AddComponent<T>());
            return button;
        }

        internal static void PauseSystem()
        {
            var pause = Go("PauseSystem").AddComponent<PauseSystem>();
            // The menu starts hidden, and its three buttons are its children.
            pause.PauseMenu = Ui("PauseMenu", pause.gameObject, false);
            Button<ResumeButtonBehaviour>("Resume Button", pause.PauseMenu, "RESUME");
            // GetComponent fetches the behaviour that Button<T> just added; its SettingsCanvas is
            // then built from the pause menu.
            var settings = Button<PauseMenuSettingsButtonBehaviour>("Settings Button", pause.PauseMenu, "SETTINGS").GetComponent<PauseMenuSettingsButtonBehaviour>();
            Button<PauseMenuBackToMenuButtonBehaviour>("Back To Menu Button", pause.PauseMenu, "BACK TO MENU");
            settings.SettingsCanvas = MenuScene.Settings(pause.transform, pause.PauseMenu, pause);
        }

        // Returns the SurvivalArenaCanvas object (inactive until Arena.Start shows it in survival).
        internal static GameObject Build(ArenaPrefabs prefabs)
        {
            // Each canvas is built separately; the survival score canvas needs the HUD object made
            // here.
            Countdown();
            var survivalArena = Ui("SurvivalArenaCanvas", null, false);
            var hud = survivalArena.AddComponent<SurvivalArenaCanvas>();
            (hud.TimeText, hud.KillsText, hud.WaveText) = (Label("Time", survivalArena), Label("Kills", survivalArena), Label("Wave", survivalArena));
            DeathmatchScore(prefabs);
            SurvivalScore(prefabs, survivalArena);
            Progress();
            return survivalArena;
        }

        static void Countdown()
        {
            var canvas = Ui("CountdownCanvas", null);
            var countdown = Clips(canvas.AddComponent<CountdownCanvas>());
            countdown.CountdownWindow = Ui("Countdown Window", canvas);
            countdown.GameModeTitleText = Label("Game Mode Title", countdown.CountdownWindow);
            // The title text and title object point at the same label, as do the description
            // fields.
            countdown.GameModeTitle = countdown.GameModeTitleText.gameObject;
            countdown.GameModeTitleDescription = Label("Game Mode Description", countdown.CountdownWindow);
            countdown.GameModeDescription = countdown.GameModeTitleDescription.gameObject;
            // Three hidden labels in the order 3, 2, 1, one per count step.
            countdown.CountdownElements = new[] { "3", "2", "1" }
                .Select(n => Label("Count " + n, countdown.CountdownWindow, n, false).gameObject).ToList();
            countdown.SurvivalTitleText = Label("Survival Title", countdown.CountdownWindow, "", false);
            countdown.SurvivalNextWaveText = Label("Survival Next Wave", countdown.CountdownWindow, "", false);
            // FIGHT! is a child of the canvas rather than of the countdown window, and it starts
            // hidden.
            countdown.FightText = Label("Fight", canvas, "FIGHT!", false).gameObject;
        }

        static void DeathmatchScore(ArenaPrefabs prefabs)
        {
            var canvas = Ui("DeathmatchScoreCanvas", null);
            var score = Clips(canvas.AddComponent<DeathmatchScoreCanvas>());
            score.GraphicKillPrefab = prefabs.GraphicKill;
            score.RedMaterial = Art.Material("Red");
            score.DeathmatchScoreWindow = Ui("Deathmatch Score Window", canvas, false);
            score.TeamDMWinnerText = Tweened("Team DM Winner Text", score.DeathmatchScoreWindow);
            var rows = Ui("Rows", score.DeathmatchScoreWindow);
            Label("Header", rows, "PLAYER   SCORE");
            // Makes four identical rows, one for each of up to four players; no field here refers
            // to each row's children.
            score.PlayerScoreItems = Enumerable.Range(1, 4).Select(i =>
            {
                var row = Ui("Player Score Item " + i, rows);
                Picture("TeamDMBG", row);
                Picture("ShipSprite", row);
                Label("Name", row).gameObject.AddComponent<Shadow>();
                Tweened("Score", row);
                Tweened("Win", row, "WINNER");
                Ui("GraphicKillsRow", row);
                Ui("GraphicHazardsRow", row);
                return row;
            }).ToList();
        }

        /// <summary>
        /// Five rows of Rank, Name and Score cells, each cell with an opacity tweener.
        /// </summary>
        static List<GameObject> RankRows(GameObject table) => Enumerable.Range(1, 5).Select(i =>
        {
            var row = Ui("Rank Row " + i, table);
            foreach (var cell in new[] { "Rank", "Name", "Score" }) Label(cell, row).gameObject.AddComponent<UITextOpacityTweener>();
            return row;
        }).ToList();

        static RankTableUI RankTable(string name, GameObject parent, RankTableUI.RankMethod method)
        {
            // The table component sits on its own object, and its rows are children of that
            // object.
            var table = Ui(name, parent).AddComponent<RankTableUI>();
            table.CurrentRankMethod = method;
            table.RankTableRows = RankRows(table.gameObject);
            return table;
        }

        static void SurvivalScore(ArenaPrefabs prefabs, GameObject survivalArena)
        {
            var canvas = Ui("SurvivalScoreCanvas", null);
            var score = Clips(canvas.AddComponent<SurvivalScoreCanvas>());
            score.GraphicKillPrefab = prefabs.GraphicKill;
            // The survival score screen keeps a reference to the HUD built in Build.
            score.SurvivalArenaCanvas = survivalArena;
            var window = score.SurvivalScoreWindow = Ui("Survival Score Window", canvas, false);
            score.ScoreCalculationsRow = Ui("Score Calculations Row", window);
            (score.KillsScoreText, score.TimeBonusText, score.TotalText) = (Label("Kills Score", score.ScoreCalculationsRow),
                Label("Time Bonus", score.ScoreCalculationsRow), Label("Total", score.ScoreCalculationsRow));
            score.HighScoreRow = Ui("High Score Row", window);
            score.HighScoreText = Label("High Score", score.HighScoreRow);
            // The new-high-score label starts visible inside the high-score row.
            score.NewHighScoreLabel = Label("New High Score", score.HighScoreRow, "NEW HIGH SCORE!");
            var item = Ui("Player Score Item 1", window);
            Label("Name", item).gameObject.AddComponent<Shadow>();
            Label("Kills", item);
            Picture("ShipSprite", item);
            // Only one player item, since survival runs as single-player.
            score.PlayerScoreItems = new List<GameObject> { item };
            score.GraphicKillsRow = Ui("Graphic Kills Row", window);
            // Two tables, one using the Near method and one using Top, each with five rows.
            score.NearPlayerGlobalRankTable = RankTable("Near Rank Table", window, RankTableUI.RankMethod.Near);
            score.Top5GlobalRankTable = RankTable("Top 5 Rank Table", window, RankTableUI.RankMethod.Top);
        }

        static void Progress()
        {
            var canvas = Ui("ProgressCanvas", null);
            var progress = canvas.AddComponent<ProgressCanvas>();
            progress.ProgressWindow = Ui("Progress Window", canvas, false);
            progress.ProgressBarAndXP = Ui("Progress Bar And XP", progress.ProgressWindow);
            // The bar and XP group start fully transparent through the CanvasGroup alpha.
            progress.ProgressBarAndXP.AddComponent<CanvasGroup>().alpha = 0f;
            progress.ProgressBar = Picture("Progress Bar", progress.ProgressBarAndXP).gameObject;
            progress.XPLabelText = Label("XP Label", progress.ProgressBarAndXP);
            progress.XPToNextLevelLabelText = Label("XP To Next Level", progress.ProgressBarAndXP);
            progress.UnlockNameLabelText = Label("Unlock Name", progress.ProgressBarAndXP);
            // The back prompt, unlock overlay and progress modal start hidden; the unlock body
            // stays active inside the hidden overlay.
            progress.BackText = Label("Back Text", progress.ProgressWindow, "PRESS ANY BUTTON", false).gameObject;
            progress.UnlockModalOverlay = Picture("Unlock Modal Overlay", canvas, false).gameObject;
            progress.UnlockModalBody = Ui("Unlock Modal Body", progress.UnlockModalOverlay);
            progress.ProgressModal = Ui("Progress Modal", canvas, false);
            progress.ProgressModal.AddComponent<GameOverMenu>();
            // Only the Play Again button is stored; the Back To Menu button sits under the modal
            // with no field referring to it.
            progress.PlayAgainButton = Button<PlayAgainButtonBehaviour>("Play Again Button", progress.ProgressModal, "PLAY AGAIN");
            Button<GameOverMenuBackToMenuButtonBehaviour>("Back To Menu Button", progress.ProgressModal, "BACK TO MENU");
        }
    }
}
