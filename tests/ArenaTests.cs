/*
 * Each test starts an Arena run, advances simulated time with Run, and checks emitted event lines,
 * scene objects and UI text. Ships are driven through per-player virtual devices (Press, Release,
 * SetAxis, Tap) and through EngineHost's mouse position and submit. Deathmatch runs name one ship
 * per player plus a seed, while survival runs pit one player against waves of bots. Between steps
 * the tests often place ships by hand, so that shots and collisions land at known times.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Arena's jobs, one test each.
/// </summary>
public class ArenaTests : ArenaTest
{
    [Fact]
    public void ArenaStartCountsDownThenStartsTheGame()
    {
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "1");
        var limits = Find<ProCamera2DNumericBoundaries>();
        var countdown = Find<CountdownCanvas>();
        // At 3.5 s no countdown number is up yet. The first shows 0.7 s later and each further one
        // 1.2 s after the one before, always one at a time.
        Run(3.5f);
        // The deathmatch bounds are 240 wide and 135 high, centred on the origin.
        Assert.Equal((-120f, 120f, 67.5f, -67.5f), (limits.LeftBoundary, limits.RightBoundary, limits.TopBoundary, limits.BottomBoundary));
        Assert.Equal("Deathmatch", countdown.GameModeTitleText.text);
        Assert.Equal("First to 5 kills wins the match!", countdown.GameModeTitleDescription.text);
        Assert.DoesNotContain(countdown.CountdownElements, e => e.activeSelf);
        foreach (var number in countdown.CountdownElements) {
            Run(number == countdown.CountdownElements[0] ? 0.7f : 1.2f);
            Assert.Equal(new[] { number }, countdown.CountdownElements.Where(e => e.activeSelf));
        }
        // The battle begins 1.2 s after the last number, together with the fight text.
        Assert.Empty(LinesOf("GameStartEvent"));
        Assert.False(Arena.instance.BattleIsOn);
        Run(1.2f);
        Assert.Single(LinesOf("GameStartEvent"));
        Assert.True(countdown.FightText.activeSelf);
        Assert.True(Arena.instance.BattleIsOn);
        Assert.Null(Find<SurvivalArenaCanvas>());

        Start("Arena", "--mode", "survival", "--seed", "1");
        Run(3.5f);
        limits = Find<ProCamera2DNumericBoundaries>();
        // Survival widens the horizontal bounds to ±140 and adds its own HUD.
        Assert.Equal((-140f, 140f), (limits.LeftBoundary, limits.RightBoundary));
        Assert.Equal("Survival", Find<CountdownCanvas>().GameModeTitleText.text);
        Assert.Equal("Stay alive as long as possible", Find<CountdownCanvas>().GameModeTitleDescription.text);
        Assert.NotNull(Find<SurvivalArenaCanvas>());
    }

    [Fact]
    public void SpawningBringsPlayersInOneAfterAnotherProtectedAndMarked()
    {
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--player", "Viper", "--seed", "3");
        // There is no spawn by 2.75 s. By 2.85 s the first ship is there, still drawn at 6.5 to 7
        // times its size.
        Run(2.75f);
        Assert.Empty(LinesOf("PlayerSpawnedEvent"));
        Run(0.1f);
        var first = ShipOf(0);
        Assert.InRange(first.transform.localScale.x, 6.5f, 7f);
        var spawnedAt = new List<Vector2> { first.transform.position };
        // At cumulative times of 3.05, 3.45 and 4.05 s there are one, two and three spawns, so
        // ships arrive one after another. Each position is recorded as its ship appears.
        foreach (var (seconds, count) in new[] { (0.2f, 1), (0.4f, 2), (0.6f, 3) }) {
            Run(seconds);
            Assert.Equal(count, LinesOf("PlayerSpawnedEvent").Count);
            if (count > spawnedAt.Count) {
                spawnedAt.Add(ShipOf(count - 1).transform.position);
            }
        }
        // By 4.45 s the first ship is back to normal size but still protected. The protection is
        // gone by 4.95 s.
        Assert.True(first.IsInvulnerable);
        Run(0.4f);
        Assert.Equal(1f, first.transform.localScale.x, 3);
        Assert.True(first.IsInvulnerable);
        Run(0.5f);
        Assert.False(first.IsInvulnerable);

        // Spawn points lie inside the padded boundary with 1 unit of slack, and the first two are
        // more than 10 units apart.
        var padded = Arena.instance.GetBoundaryWithPadding();
        Assert.All(spawnedAt, p => Assert.InRange(p.x, padded.Left - 1f, padded.Right + 1f));
        Assert.All(spawnedAt, p => Assert.InRange(p.y, padded.Bottom - 1f, padded.Top + 1f));
        Assert.True(Vector2.Distance(spawnedAt[0], spawnedAt[1]) > 10f);
        Assert.Equal(3, GameObject.Find("BoundarySystem").GetComponentsInChildren<PlayerMarker>().Length);
    }

    [Fact]
    public void FlyingMovesAimsFiresBoostsAndDashes()
    {
        StartBattle(1, quiet: true);
        var (ship, pad) = (ShipOf(1), Device(1));
        var body = ship.GetComponent<Rigidbody2D>();
        ship.transform.position = new Vector3(-60f, 0f, 0f);
        ShipOf(0).transform.position = new Vector3(60f, 40f, 0f);
        pad.SetAxis("Move Horizontal", 1f);
        // Full right input for 1.5 s reaches at least 20 units/s but never exceeds MaxSpeed.
        Run(1.5f);
        Assert.InRange(body.velocity.x, 20f, ship.GetComponent<MoveController>().MaxSpeed);
        pad.SetAxis("Move Horizontal", 0f);
        pad.SetAxis("Aim Vertical", 1f);
        // Player 1 aims with its stick and player 0 with the mouse. The cursor is 40 units
        // straight above ship 0 at (60, 40), so both ships face 90 degrees.
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(60f, 80f, 0f));
        Run(0.2f);
        Assert.Equal(90f, ship.transform.rotation.eulerAngles.z, 1);
        Assert.Equal(90f, ShipOf(0).transform.rotation.eulerAngles.z, 1);

        // The laser fired upward leaves at 150 units/s and pushes the ship back, cutting its
        // upward speed by more than 2.
        float speedUp = body.velocity.y;
        Tap(1, "Fire");
        Run(0.05f);
        var laser = Assert.Single(Object.FindObjectsOfType<LaserProjectile>());
        Assert.Equal(1, laser.OwnerID);
        Assert.Equal(150f, laser.GetComponent<Rigidbody2D>().velocity.y, 2);
        Assert.True(body.velocity.y < speedUp - 2f);

        // Select from player 0 shows every ship's kill count, and the counts are hidden again
        // within 5 s.
        Tap(0, "Select");
        Run(0.05f);
        Assert.All(Object.FindObjectsOfType<KillsUIBehaviour>(), k => Assert.True(k.KillsUIText.enabled));
        Run(5f);
        Assert.All(Object.FindObjectsOfType<KillsUIBehaviour>(), k => Assert.False(k.KillsUIText.enabled));

        pad.SetAxis("Move Horizontal", 1f);
        // Boost lifts the horizontal speed to 80 within 0.1 s, and releasing it ends the boost.
        pad.Press("Boost");
        Run(0.1f);
        Assert.True(ship.IsBoosting);
        Assert.Equal(80f, body.velocity.x, 1);
        pad.Release("Boost");
        pad.SetAxis("Move Horizontal", 0f);
        Run(0.1f);
        Assert.False(ship.IsBoosting);

        ship.transform.position = new Vector3(-60f, 0f, 0f);
        pad.SetAxis("Aim Horizontal", 1f);
        pad.SetAxis("Aim Vertical", 0f);
        // After a 1.3 s Fire hold, Boost starts a melee dash instead of a plain boost. The dash is
        // invulnerable, faster than 100 units/s and has the shield collider switched off.
        pad.Press("Fire");
        Run(1.3f);
        pad.Press("Boost");
        Run(0.1f);
        Assert.True(ship.IsInMelee && ship.IsInvulnerable);
        Assert.False(ship.GetComponentInChildren<ShieldBehaviour>().GetComponent<Collider2D>().enabled);
        Assert.True(body.velocity.x > 100f);
        pad.Release("Boost");
        pad.Release("Fire");
        // The dash is over within 1 s and ends with one MeleeKillEvent, here reporting 0 kills.
        Run(1f);
        Assert.False(ship.IsInMelee || ship.IsInvulnerable);
        Assert.Equal(new[] { "MeleeKillEvent TotalMeleeKills=0 PlayerID=1" }, LinesOf("MeleeKillEvent"));
    }

    [Fact]
    public void DamageBreaksTheShieldThenTheBodyAwardsTheKill()
    {
        StartBattle(1, quiet: true);
        var (_, target) = FaceOff();
        var shield = target.GetComponentInChildren<ShieldBehaviour>();
        var body = target.GetComponentInChildren<ShipBodyBehaviour>();
        // One laser empties the shield but not the body, and the body collider is then enabled.
        Tap(1, "Fire");
        Run(0.1f);
        Assert.Equal((0, 1), (shield.Health, body.Health));
        Assert.True(body.GetComponent<Collider2D>().enabled);
        // The shield returns between 3.8 and 4.1 s after the hit, and its return disables the body
        // collider again.
        Run(3.7f);
        Assert.Equal(0, shield.Health);
        Run(0.3f);
        Assert.Equal(1, shield.Health);
        Assert.False(body.GetComponent<Collider2D>().enabled);

        // There is no kill after the first of these lasers, and a kill 0.2 s after the second.
        Tap(1, "Fire");
        Run(0.3f);
        Assert.Empty(LinesOf("KillAwardedEvent"));
        Tap(1, "Fire");
        Run(0.2f);
        Assert.Equal(new[] { "KillAwardedEvent Sprite=Vanguard PlayerID=0 DestroyerID=1" }, LinesOf("KillAwardedEvent"));
        Assert.Equal(new[] { "PlayerDestroyedEvent PlayerID=0 DestroyerID=1" }, LinesOf("PlayerDestroyedEvent"));
        // Besides the two event lines, the death leaves 9 to 13 wreckage pieces and a
        // Megasplosive.
        Assert.InRange(GameObject.Find("Ship Wreckage").GetComponentsInChildren<ShipWreckage>().Length, 3 + 6, 4 + 9);
        Assert.NotNull(Find<Megasplosive>());
    }

    [Fact]
    public void DeathmatchScoringCountsKillsToTheWinWithSuddenDeath()
    {
        // With --autopilot and no input from the test, the loop allows up to 300 steps of 0.5 s,
        // or 150 s, for a WinEvent.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "1", "--autopilot");
        for (int i = 0; i < 300 && LinesOf("WinEvent").Count == 0; i++) {
            Run(0.5f);
        }
        var scoring = Find<DeathmatchScoringSystem>();
        var winner = scoring.ScoreList.Single(s => s.Score == 5);
        Assert.Equal(5, scoring.ScoreNeededToWin);
        // Every score is kills minus hazards, and the winner stands exactly at the target of 5.
        Assert.All(scoring.ScoreList, s => Assert.Equal(s.Kills - s.Hazards, s.Score));
        // Sudden death is announced with 2 and again with 1 score remaining.
        Assert.Contains("SuddenDeathEvent ScoreRemaining=2", LinesOf("SuddenDeathEvent"));
        Assert.Contains("SuddenDeathEvent ScoreRemaining=1", LinesOf("SuddenDeathEvent"));
        Assert.StartsWith("WinEvent ScoreList=[{player 0 kills", Assert.Single(LinesOf("WinEvent")));
        // After the win, Tense Tune is playing and the battle is off. The winner's ship shows 5
        // kills and runs its leader particles.
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name == "Tense Tune" && a.isPlaying);
        Assert.False(Arena.instance.BattleIsOn);
        var ship = ShipOf(winner.PlayerID);
        Assert.Equal("5", ship.GetComponentInChildren<KillsUIBehaviour>().KillsUIText.text);
        Assert.True(ship.transform.Find("Effects/Leader Particles").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void DeathmatchScoreScreenListsPlayersAndTheWinningTeam()
    {
        Start("Arena", "--player", "Striker", "--player", "Vanguard", "--player", "Falcon", "--seed", "1");
        Run(8f);
        // Player 2 kills player 0 once, with Striker being player 0's ship, and then dies to a
        // hazard. Of the 8 kills on player 2, player 0 makes 5 and player 1 makes 3.
        Kill(0, 2, "Striker");
        Kill(2, -1);
        for (int i = 0; i < 8; i++) {
            Kill(2, i < 5 ? 0 : 1);
        }
        var canvas = Find<DeathmatchScoreCanvas>();
        var rows = canvas.PlayerScoreItems;
        // The scores are 5, 3 and 0, where player 3 has 1 kill minus 1 hazard. Players 1 and 2
        // both carry the win mark, and the unused fourth row is hidden.
        Assert.Equal(new[] { "Player 1", "Player 2", "Player 3" }, rows.Take(3).Select(r => TextOf(r, "Name").text));
        Assert.Equal(new[] { "5", "3", "0" }, rows.Take(3).Select(r => TextOf(r, "Score").text));
        Assert.Equal(new[] { true, true, false }, rows.Take(3).Select(r => TextOf(r, "Win").enabled));
        Assert.False(rows[3].activeSelf);
        // The score window opens within 2.1 s of the last kill, and the icon rows are filled 5 s
        // after that.
        Assert.False(canvas.DeathmatchScoreWindow.activeSelf);
        Run(2.1f);
        Assert.True(canvas.DeathmatchScoreWindow.activeSelf);
        Run(5f);
        int Icons(GameObject row, string list) => row.transform.Find(list).GetComponentsInChildren<Image>().Length;
        Assert.Equal(new[] { 5, 3, 1 }, rows.Take(3).Select(r => Icons(r, "GraphicKillsRow")));
        Assert.Equal(new[] { 0, 0, 1 }, rows.Take(3).Select(r => Icons(r, "GraphicHazardsRow")));
        // The team line names Red at 8 points, the 5 plus 3 of its two players.
        Assert.Equal("<size=60><color=#FF4C4C>Red</color></size> WITH THE GAME WINNER\nAT <size=60>8</size> PTS", canvas.TeamDMWinnerText.text);
    }

    [Fact]
    public void SurvivalWavesComeUntilThePlayerIsDestroyed()
    {
        Start("Arena", "--mode", "survival", "--seed", "1");
        // The first bot spawns between 6.4 and 6.6 s.
        Run(6.4f);
        Assert.Empty(LinesOf("BotSpawnedEvent"));
        Run(0.2f);
        Assert.Single(Bots());
        var player = ShipOf(0);
        player.IsInvulnerable = true;
        var hud = Find<SurvivalArenaCanvas>();
        Run(2.5f);
        // Clearing wave 1 announces wave 2 at once, and its bot has spawned by 4.5 s later.
        DestroyShip(Bots().Single(), 0);
        Assert.Equal(new[] { "SurvivalNextWaveEvent NextWaveNumber=2" }, LinesOf("SurvivalNextWaveEvent"));
        Run(4.5f);
        Assert.Equal(2, LinesOf("BotSpawnedEvent").Count);
        Assert.Equal(("1", "2"), (hud.KillsText.text, hud.WaveText.text));
        // The time shows the floored game timer as minutes and seconds. That timer trails unscaled
        // time by 7.6 to 7.7 s.
        Assert.Equal(string.Format("00:{0:00}", Mathf.Floor(hud.GameTimer)), hud.TimeText.text);
        Assert.InRange(hud.GameTimer, Time.unscaledTime - 7.7f, Time.unscaledTime - 7.6f);

        Assert.Empty(LinesOf("SurvivalGameFinishedEvent"));
        player.IsInvulnerable = false;
        // Destroying the player ends the game at once, and the remaining bot goes idle.
        DestroyShip(player, 1);
        Assert.Single(LinesOf("SurvivalGameFinishedEvent"));
        Assert.Equal(BotMoveBehaviour.States.Idle, Bots().Single().GetComponentInChildren<BotMoveBehaviour>().CurrentState);
        Run(2.5f);
        // The bot lost to a hazard counts as destroyed, but it adds no kill and no new wave
        // follows within 8 s.
        DestroyShip(Bots().Single(), -1);
        Assert.Equal(2, LinesOf("BotDestroyedEvent").Count);
        Run(8f);
        Assert.Equal(2, LinesOf("BotSpawnedEvent").Count);
        Assert.Equal("1", hud.KillsText.text);
    }

    [Fact]
    public void BotsChaseAimAndFireLasersAndAChargedMissile_GoIdleAfterThePlayersDeath()
    {
        Start("Arena", "--mode", "survival", "--seed", "1");
        Run(6.6f);
        var player = ShipOf(0);
        player.IsInvulnerable = true;
        var bot = Bots().Single();
        Run(1f);
        var (distances, aimErrors) = (new List<float>(), new List<float>());
        var (laserSightings, boosting, charged, missile) = (0, false, false, false);
        // Every 0.1 s for 10 s the loop samples the distance to the player and the angle between
        // the bot's local +x facing and that line. It also counts lasers, all of which must be the
        // bot's with owner 1, and notes boosting, full charge and bot missiles.
        for (int i = 0; i < 100; i++) {
            Run(0.1f);
            var toPlayer = player.transform.position - bot.transform.position;
            distances.Add(toPlayer.magnitude);
            aimErrors.Add(Vector3.Angle(bot.transform.rotation * Vector3.right, toPlayer));
            var lasers = Object.FindObjectsOfType<LaserProjectile>();
            Assert.All(lasers, l => Assert.True(l.IsBotProjectile && l.OwnerID == 1));
            laserSightings += lasers.Length;
            boosting |= bot.IsBoosting;
            charged |= bot.IsFullyCharged;
            missile |= Object.FindObjectsOfType<MissileProjectile>().Any(m => m.IsBotProjectile);
        }
        Assert.Same(player.gameObject, bot.GetComponentInChildren<BotBehaviourManager>().Target);
        // The bot closes to within 100 units, never strays beyond 150, and keeps its aim within 10
        // degrees. Over the same span it boosts, fires lasers and launches a charged missile.
        Assert.InRange(distances.Min(), 0f, 100f);
        Assert.InRange(distances.Max(), 40f, 150f);
        Assert.InRange(aimErrors.Max(), 0f, 10f);
        Assert.True(laserSightings > 0);
        Assert.True(boosting);
        Assert.True(charged && missile);

        // Moved to x = 130, near the ±140 bound, the bot is inside the padded boundary 1.5 s
        // later.
        bot.transform.position = new Vector3(130f, 0f, 0f);
        Run(1.5f);
        Assert.InRange(bot.transform.position.x, 0f, Arena.instance.GetBoundaryWithPadding().Right);

        // Held 30 units from its target, the bot boost-evades straight at it or turned 65 to 125
        // degrees in the plane; then 130 units away it goes back to chasing.
        var turns = new List<float>();
        // Each 160-frame cycle spends 70 frames near and 90 far. Both ships are placed every
        // frame, and only near-phase velocities above 75 units/s are taken as evasions.
        for (int i = 0; i < 640; i++) {
            bool near = i % 160 < 70;
            Place(bot, near ? 40f : -60f, 0f);
            Place(player, 70f, 0f);
            Run(EngineHost.FrameDuration);
            var velocity = bot.GetComponent<Rigidbody2D>().velocity;
            if (near && velocity.magnitude > 75f) turns.Add(Vector3.Angle(velocity, Vector3.right));
        }
        // Angles are accepted from 60 to 130 degrees, and at least one real turn must occur.
        Assert.All(turns, a => Assert.True(a < 1f || (a > 60f && a < 130f), "turned " + a));
        Assert.Contains(turns, a => a > 60f);

        player.IsInvulnerable = false;
        DestroyShip(player, 1);
        Run(2f);
        Assert.Equal(BotMoveBehaviour.States.Idle, bot.GetComponentInChildren<BotMoveBehaviour>().CurrentState);
    }

    [Fact]
    public void SurvivalScoreScreenScoresKillsAndTimeAndKeepsTheHighScore()
    {
        // This gives two credited kills in all, the helper's and this one.
        var player = StartSurvivalAndDestroyTheFirstBot();
        Run(7f);
        DestroyShip(Bots().Single(), 0);
        player.IsInvulnerable = false;
        DestroyShip(player, 1);

        var canvas = Find<SurvivalScoreCanvas>();
        // The score is 2000 for two kills plus floor(2000 / (1 + seconds survived)) * 35. For
        // example, at 19 s floor(2000 / 20) * 35 = 3500, for a total of 5500, shown with thousands
        // separators.
        int total = 2000 + (int)Mathf.Floor(2000 / (1 + Find<SurvivalArenaCanvas>().GameTimer)) * 35;
        Assert.Equal(("2,000", (total - 2000).ToString("n0"), total.ToString("n0")), (canvas.KillsScoreText.text, canvas.TimeBonusText.text, canvas.TotalText.text));
        Assert.Equal(total, ZPlayerPrefs.GetInt("HighScore"));
        Assert.Equal(("Player", "2"), (TextOf(canvas.PlayerScoreItems[0], "Name").text, TextOf(canvas.PlayerScoreItems[0], "Kills").text));
        // The score window stays shut through 3.9 s and is open by 4.6 s, marking the new high
        // score.
        Run(3.9f);
        Assert.False(canvas.SurvivalScoreWindow.activeSelf);
        Run(0.7f);
        Assert.True(canvas.SurvivalScoreWindow.activeSelf);
        Assert.Equal(1f, canvas.NewHighScoreLabel.color.a);
        Assert.Equal(total.ToString("n0"), canvas.HighScoreText.text);
        // Three seconds later there is one kill icon per kill, and the top-5 table lists this
        // total first.
        Run(3f);
        Assert.Equal(2, canvas.GraphicKillsRow.GetComponentsInChildren<Image>().Length);
        Assert.Equal(total.ToString("n0"), TextOf(canvas.Top5GlobalRankTable.RankTableRows[0], "Score").text);
    }

    [Fact]
    public void ProgressAddsXPShowsUnlocksAndOffersPlayAgain()
    {
        StartBattle(1);
        // Five Kill(1, 0) calls give player 0 the five kills that win this two-player match.
        for (int i = 0; i < 5; i++) {
            Kill(1, 0);
        }
        var progress = Game.instance.GetComponent<ProgressHandler>();
        Assert.Equal(0, progress.OldXP);
        // Starting from 0 XP, the win earns 475 to 525, which is saved under "XP", and yields
        // these six unlocks in this order.
        Assert.InRange(progress.NewXP, 475, 525);
        Assert.Equal(progress.NewXP, ZPlayerPrefs.GetInt("XP"));
        Assert.Equal(new[] { "Dirks Pants", "Dirks Shirt", "Dragon Glass", "Cloth Mat", "Mystic Mirror", "Large LCD TV" }, progress.UnlocksEarned.Keys);
        var canvas = Find<ProgressCanvas>();
        // The progress window is up by 1.1 s, and the back prompt appears only 7 s later.
        Run(1.1f);
        Assert.True(canvas.ProgressWindow.activeSelf);
        Assert.False(canvas.BackText.activeSelf);
        Run(7f);
        Assert.True(canvas.BackText.activeSelf);
        Assert.False(canvas.ProgressModal.activeSelf);
        // Accept from player 1 opens the modal with Play Again selected, and Escape from player 0
        // closes it.
        Tap(1, "Accept");
        Assert.True(canvas.ProgressModal.activeSelf);
        Assert.Same(canvas.PlayAgainButton.gameObject, EventSystem.current.currentSelectedGameObject);
        Tap(0, "Escape");
        Run(0.05f);
        Assert.False(canvas.ProgressModal.activeSelf);
        // Each unlock is shown in turn, the last one before the bar's final run to the new XP.
        Run(22.5f);
        Assert.Equal("Large LCD TV", canvas.UnlockNameLabelText.text);
        Assert.Equal(progress.NewXP.ToString(), canvas.XPLabelText.text);

        // Accepting and submitting Play Again reloads the Arena scene and starts a second game
        // within 8 s. That game's starting XP is the saved value.
        Tap(1, "Accept");
        EngineHost.Submit();
        Run(8f);
        Assert.Equal(new[] { "scene Arena", "scene Arena" }, LinesOf("scene"));
        Assert.Equal(2, LinesOf("GameStartEvent").Count);
        Assert.Equal(ZPlayerPrefs.GetInt("XP"), Game.instance.GetComponent<ProgressHandler>().OldXP);
        for (int i = 0; i < 5; i++) {
            Kill(0, 1);
        }
        // The next unlock above the old XP (475 to 525).
        Run(1.1f);
        canvas = Find<ProgressCanvas>();
        // After the first run's XP, the next unlock is the Fake Gas Fireplace, shown with 560 XP
        // to the next level.
        Assert.Equal(("Fake Gas Fireplace", "560"), (canvas.UnlockNameLabelText.text, canvas.XPToNextLevelLabelText.text));
        Run(7f);
        Tap(0, "Fire");
        // Selecting the back-to-menu button and submitting loads the Menu scene.
        EventSystem.current.SetSelectedGameObject(GameObject.Find("Back To Menu Button"));
        EngineHost.Submit();
        Run(0.1f);
        Assert.Equal("scene Menu", LinesOf("scene").Last());
    }
}
