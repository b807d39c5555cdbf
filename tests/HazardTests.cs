/*
 * Builds shared helpers for hazard tests on top of ArenaTest, plus a set of tests that exercise
 * the Arena's hazards and services end to end. The asteroid helpers keep the invariant those tests
 * rely on: the AsteroidSystem's health pool equals the summed starting health of the active
 * asteroids under the "Asteroids" object. For that reason every removal subtracts from the pool
 * before recycling. Shoot and RunUntil advance frames through ArenaTest's Run, and RunUntil polls
 * a lookup until it yields a live Unity object. Achieved reads an achievement flag through
 * Steamworks user stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Helpers for the Arena's hazards: the asteroid field, a shooting player.
/// </summary>
public abstract class HazardTest : ArenaTest
{
    /// <summary>
    /// GetComponentsInChildren without includeInactive skips recycled, inactive asteroids, so this
    /// lists only asteroids in play.
    /// </summary>
    protected static List<Asteroid> Field() => GameObject.Find("Asteroids").GetComponentsInChildren<Asteroid>().ToList();

    protected static int FieldHealth() => Field().Sum(a => a.GetStartingHealth());

    /// <summary>
    /// Takes an asteroid out of play as the out-of-bounds cleanup does.
    /// </summary>
    protected static void Remove(Asteroid asteroid)
    {
        // The pool is reduced first, so it matches Field() once the asteroid is recycled. Its
        // children are recycled before the asteroid itself.
        Find<AsteroidSystem>().CurrentAsteroidHealthPool -= asteroid.GetStartingHealth();
        asteroid.RecycleChildren();
        asteroid.gameObject.Recycle();
    }

    /// <summary>
    /// Field() builds a new list, so recycling during ForEach does not change the list being
    /// walked.
    /// </summary>
    protected static void ClearField() => Field().ForEach(Remove);

    /// <summary>
    /// Large asteroids mutated at random, as the field makes them, until one of the wanted kind,
    /// left at rest (a pooled asteroid keeps the velocity of its last use, as a Rigidbody2D does).
    /// </summary>
    protected static Asteroid LargeAsteroid(float x, float y, Func<Asteroid, bool> kind)
    {
        // Each rejected asteroid is removed again so the pool stays in step with the field. The
        // loop never ends if kind never holds for a mutated large asteroid.
        while (true) {
            var asteroid = Find<AsteroidSystem>().SpawnAsteroidAt(new Vector2(x, y), AsteroidType.LARGE, randomlyMutate: true)
                .GetComponent<Asteroid>();
            if (kind(asteroid)) {
                Place(asteroid, x, y);
                return asteroid;
            }
            Remove(asteroid);
        }
    }

    /// <summary>
    /// Player 1 aims with the stick and taps Fire; the laser leaves on the release.
    /// </summary>
    protected void Shoot(float x, float y)
    {
        // Only player 1's device shoots. Each call runs 0.1 s of frames, half of it with Fire
        // held.
        Device(1).SetAxis("Aim Horizontal", x);
        Device(1).SetAxis("Aim Vertical", y);
        Device(1).Press("Fire");
        Run(0.05f);
        Device(1).Release("Fire");
        Run(0.05f);
    }

    protected T RunUntil<T>(Func<T> found, float seconds) where T : UnityEngine.Object
    {
        // The deadline uses unscaled time, so the loop still ends while timeScale is 0. The lookup
        // runs before each frame, so an object that is already present returns without advancing.
        for (float end = Time.unscaledTime + seconds; Time.unscaledTime < end; Run(EngineHost.FrameDuration)) {
            var result = found();
            // Unity's object truthiness treats both null and destroyed objects as not found.
            if (result) {
                return result;
            }
        }
        throw new Xunit.Sdk.XunitException("nothing found within " + seconds + " s");
    }

    protected static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

    /// <summary>
    /// Yields false when the Steamworks call fails as well as when the achievement is not set.
    /// </summary>
    protected static bool Achieved(string name) => SteamUserStats.GetAchievement(name, out bool achieved) && achieved;
}

/// <summary>
/// The Arena's hazards and services: asteroids, warship, explosions, out of bounds, pause,
/// achievements, leaderboard, analytics, background; one test each.
/// </summary>
public class HazardTests : HazardTest
{
    [Fact]
    public void Asteroids_TheFieldHoldsTheHealthPoolForTwoPlayersWhileShotApart()
    {
        // For two players the pool must be 36 to 39 after 1 s, with at least one large asteroid.
        // After 59 s of autopilot, with asteroids destroyed, it must still equal the field's
        // health.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "1", "--autopilot");
        Run(1f);
        var asteroids = Find<AsteroidSystem>();
        Assert.InRange(asteroids.CurrentAsteroidHealthPool, 36, 39);
        Assert.Equal(FieldHealth(), asteroids.CurrentAsteroidHealthPool);
        Assert.Contains(Field(), a => a.Type == AsteroidType.LARGE);

        Run(59f);
        Assert.NotEmpty(LinesOf("EntityDestroyedEvent"));
        Assert.Equal(FieldHealth(), asteroids.CurrentAsteroidHealthPool);
    }

    [Fact]
    public void Warship_CrossesFromAnEdgeAndFiresAtTheNearestPlayer()
    {
        // Seed 3 brings the warship in between 10 and 34.1 s, starting on a side band (|x| ≥ 249)
        // or a top or bottom band (|y| ≥ 164). There is no shot at 28 s and exactly one by 28.6 s.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "3");
        var warship = RunUntil(Find<BattleshipBehaviour>, 35f);
        float appeared = Time.time;
        Assert.InRange(appeared, 10f, 34.1f);
        var start = warship.transform.position;
        Assert.True(Math.Abs(start.x) >= 249f && Math.Abs(start.y) < 60f || Math.Abs(start.y) >= 164f && Math.Abs(start.x) < 35f);

        Run(28f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<WarshipProjectile>());
        Run(0.6f);
        var shot = Assert.Single(UnityEngine.Object.FindObjectsOfType<WarshipProjectile>());
        var position = warship.transform.position;
        // The warship travels about 2.5 units/s; at 28.6 s that is about 71.5 units, allowing 2
        // units under and 1 over. It must have moved inward, and the ship whose direction best
        // matches the shot's velocity must be the nearest ship.
        Assert.InRange(Vector2.Distance(start, position), 500f * (Time.time - appeared) / 200f - 2f, 500f * (Time.time - appeared) / 200f + 1f);
        Assert.True(Math.Abs(position.x) < Math.Abs(start.x) || Math.Abs(position.y) < Math.Abs(start.y));
        var ships = UnityEngine.Object.FindObjectsOfType<ShipBehaviour>();
        var nearest = ships.OrderBy(s => Vector2.Distance(s.transform.position, position)).First();
        var aimedAt = ships.OrderByDescending(s => Dot(((Vector2)(s.transform.position - position)).normalized, shot.GetComponent<Rigidbody2D>().velocity.normalized)).First();
        Assert.Same(nearest, aimedAt);
    }

    [Fact]
    public void Explosions_AShotExplosiveAsteroidKillsTheShipNextToItForTheShooter()
    {
        // Ship 0 sits 12 units from the explosive, which is the blast's radius. Four shots break
        // it, and the death counts as a kill for player 1, not as a hazard.
        StartBattle(1);
        ClearField();
        Place(ShipOf(1), 0f, 0f);
        Place(ShipOf(0), 20f, 12f);
        LargeAsteroid(20f, 0f, a => a.IsExplosive);
        for (int hit = 0; hit < 4; hit++) {
            Shoot(1f, 0f);
            Run(0.3f);
        }
        Run(1f);

        Assert.Contains("DestroyedByMegasplosiveEvent DestroyerID=1 Origin=ExplosiveAsteroid", Lines);
        Assert.Contains("KillAwardedEvent Sprite=Vanguard PlayerID=0 DestroyerID=1", Lines);
        Assert.Equal(1, ScoreOf(1).Kills);
        Assert.Equal(0, ScoreOf(1).Hazards);
    }

    [Fact]
    public void OutOfBounds_AShipOutsideTheViewShowsItsMarkerAndSelfDestructsAfter3sAsAHazard()
    {
        StartBattle(1);
        // Player 1 holds right from 8 s. Once the ship is past the view's right edge, its marker
        // shows at viewport x 0.9. The self-destruct fires at 3 s, with none at 2.8 s and one by
        // 3.1 s. Destroyer -1 counts as a hazard and scores -1.
        Input("8, 1, Move Horizontal, 1");
        var marker = UnityEngine.Object.FindObjectsOfType<PlayerMarker>().Single(m => m.PlayerID == 1);
        var render = marker.CameraRenderGameObject.GetComponent<MeshRenderer>();
        Assert.False(render.enabled);
        RunUntil(() => render.enabled ? render : null, 5f);

        Assert.Single(LinesOf("PlayerOutsideOfBoundsEvent"));
        Assert.True(marker.GetComponent<SelfDestruct>().Active);
        Assert.True(Camera.main.WorldToViewportPoint(ShipOf(1).transform.position).x > 1f);
        Assert.Equal(0.9f, Camera.main.WorldToViewportPoint(marker.CameraRenderGameObject.transform.position).x, 3);
        Run(2.8f);
        Assert.Empty(LinesOf("PlayerDestroyedEvent"));
        Run(0.3f);
        Assert.Equal(new[] { "PlayerDestroyedEvent PlayerID=1 DestroyerID=-1" }, LinesOf("PlayerDestroyedEvent"));
        Assert.Equal(1, ScoreOf(1).Hazards);
        Assert.Equal(-1, ScoreOf(1).Score);
    }

    [Fact]
    public void Pause_EscapeStopsTime_SettingsAndTheirEscapeReturnToThePauseMenuStillPaused_EscapeAgainContinues()
    {
        StartBattle(1);
        // Escape pauses, Settings opens and the music toggle is flipped. Player 1's first Escape
        // then returns from settings to the pause menu, and the second resumes. Throughout 1 s of
        // pause, neither Time.time nor the ship's position may move. Coming back from settings
        // must select Resume, and the music choice must be saved as 0.
        Input("9, 0, Escape, tap", "9.2, -, select, Settings Button", "9.3, -, submit",
            "9.5, -, select, Music Toggle", "9.6, -, submit", "10, 1, Escape, tap", "11.5, 1, Escape, tap");
        Run(1.8f);
        var settings = Find<PauseSystem>().transform.Find("Settings").gameObject;
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Game.State.Paused, Game.instance.CurrentState);
        Assert.False(Find<PauseSystem>().PauseMenu.activeSelf);
        Assert.True(settings.activeSelf);
        float frozen = Time.time;
        var shipPosition = ShipOf(0).transform.position;
        Run(1f);
        Assert.Equal(frozen, Time.time);
        Assert.Equal(shipPosition, ShipOf(0).transform.position);
        Assert.Equal(Game.State.Paused, Game.instance.CurrentState);
        Assert.True(Find<PauseSystem>().PauseMenu.activeSelf);
        Assert.False(settings.activeSelf);
        Assert.Equal("Resume Button", EventSystem.current.currentSelectedGameObject.name);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));

        Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Game.State.Playing, Game.instance.CurrentState);
        Assert.False(Find<PauseSystem>().PauseMenu.activeSelf);
        Assert.True(Time.time > frozen);
    }

    [Fact]
    public void Achievements_TheFirstBotKillInSurvivalUnlocksItsAchievementOnce()
    {
        // The first destroyed bot logs exactly one BotKillAwardedEvent, and FIRST_BOT_KILL unlocks
        // with a single log line.
        StartSurvivalAndDestroyTheFirstBot();
        Run(0.1f);
        Assert.Single(LinesOf("BotKillAwardedEvent"));
        Assert.True(Achieved("FIRST_BOT_KILL"));
        Assert.False(Achieved("BOT_KILLS_100"));
        Assert.Single(Lines, "log Achievement 'FIRST_BOT_KILL' unlocked!");
    }

    [Fact]
    public void Leaderboard_TheRankTablesShowTheUploadedScoreAndEmptyRows_RevealedRowByRow()
    {
        // The player's ship is made vulnerable and destroyed. 5.4 s later both rank tables must
        // show the uploaded score in row 0 and placeholders in every other row. Row 0 is visible
        // while row 4 is still transparent, so rows fade in one after another; one second later
        // every top-5 cell is opaque.
        var player = StartSurvivalAndDestroyTheFirstBot();
        player.IsInvulnerable = false;
        DestroyShip(player, 1);
        Run(5.4f);
        var canvas = Find<SurvivalScoreCanvas>();
        foreach (var table in new[] { canvas.Top5GlobalRankTable, canvas.NearPlayerGlobalRankTable }) {
            Assert.Equal(new[] { "#1", "Player", canvas.TotalText.text }, Cells(table.RankTableRows[0]).Select(t => t.text));
            foreach (var row in table.RankTableRows.Skip(1)) {
                Assert.Equal(new[] { "#-", "--", "--" }, Cells(row).Select(t => t.text));
            }
            Assert.All(Cells(table.RankTableRows[0]), t => Assert.True(t.color.a > 0f));
            Assert.All(Cells(table.RankTableRows[4]), t => Assert.Equal(0f, t.color.a));
        }

        Run(1f);
        Assert.All(canvas.Top5GlobalRankTable.RankTableRows.SelectMany(Cells), t => Assert.Equal(1f, t.color.a));
    }

    [Fact]
    public void Analytics_GamesStartedAndGamesFinishedCarryPlayersModeTypeAndTotals()
    {
        // 84 s of autopilot must finish a match with one WinEvent. GamesFinished must carry the
        // sums of kills, hazards and score over ScoreList, and hazards above zero keep that total
        // from matching trivially.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "12", "--autopilot");
        Run(84f);
        Assert.Equal(new[] { "log Analytics GamesStarted: numPlayers=2, gameMode=Deathmatch, gameType=Multiplayer" },
            Lines.Where(l => l.StartsWith("log Analytics GamesStarted")));
        Assert.Single(LinesOf("WinEvent"));
        var scores = Find<DeathmatchScoringSystem>().ScoreList;
        Assert.Equal(new[] { "log Analytics GamesFinished: numPlayers=2, gameMode=Deathmatch, gameType=Multiplayer, totalKills="
                + scores.Sum(s => s.Kills) + ", totalHazards=" + scores.Sum(s => s.Hazards) + ", totalScore=" + scores.Sum(s => s.Score) },
            Lines.Where(l => l.StartsWith("log Analytics GamesFinished")));
        Assert.True(scores.Sum(s => s.Hazards) > 0);
    }

    [Fact]
    public void Background_TheChosenEnvironmentIsAppliedAndDrifts_CloudParticlesFollowTheSetting()
    {
        // The cloud setting is saved before Start so the scene starts with it off. The background
        // begins at one of four corner positions and must have drifted away by 35 s.
        PlayerPrefs.SetInt("CloudParticlesOn", 0);
        PlayerPrefs.Save();
        Start("Arena", "--environment", "Neptonia", "--seed", "2");
        var environment = Assets.Environments.Single(e => e.EnvironmentName == "Neptonia");
        var background = Find<BackgroundMatrixSystem>();
        var start = background.transform.position;
        Assert.Contains(start, new[] { new Vector3(58, -123), new Vector3(-51, -123), new Vector3(-51, -92), new Vector3(58, -92) });
        Run(35f);

        Assert.Equal(environment.SkyColor, RenderSettings.ambientSkyColor);
        Assert.Equal(environment.EquatorColor, RenderSettings.ambientEquatorColor);
        Assert.All(background.GetComponentsInChildren<SpriteRenderer>(), tile => {
            Assert.Same(environment.BackgroundImage, tile.sprite);
            Assert.Equal(environment.BGSpriteColor, tile.color);
        });
        Assert.Equal(new Vector3(60, -30), GameObject.Find("Neptonia Objects(Clone)").transform.position);
        Assert.NotEqual(start, background.transform.position);
        Assert.False(Find<CloudParticlesConfig>().LitCloud.activeSelf);
    }

    /// <summary>
    /// A row's Text components in hierarchy order: rank, name, score.
    /// </summary>
    private static Text[] Cells(GameObject row) => row.GetComponentsInChildren<Text>();
}
