/*
 * Each test starts a fresh Arena run from command-line style arguments, advances simulated time
 * with Run, and reads the outcome from event lines, score records and scene objects. LinesOf
 * reports only the current run's lines, so one test can play several runs in turn. Kill(victim,
 * destroyer) and DestroyShip(ship, destroyer) credit deaths directly, and a destroyer of -1 means
 * no player. Paired Run calls just before and just after a moment bracket when a rule takes
 * effect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the Arena jobs rest on: scoring, win targets, respawns, shield and body, weapons,
/// wave breaks and the survival score.
/// </summary>
public class ArenaRulesTests : ArenaTest
{
    [Fact]
    public void ScoreIsKillsMinusHazardsAndATeamkillCostsAKill()
    {
        Start("Arena", "--player", "Striker", "--player", "Vanguard", "--player", "Falcon", "--seed", "1");
        Run(8f);
        // Player 0 dies to a hazard and player 2 destroys itself, so each has one hazard. Player
        // 0's two kills then give 2 - 1 = 1, and player 2 ends at 0 - 1 = -1.
        Kill(0, -1);
        Kill(2, 2);
        Kill(2, 0);
        Kill(2, 0);
        Assert.Equal((2, 1, 1), (ScoreOf(0).Kills, ScoreOf(0).Hazards, ScoreOf(0).Score));
        Assert.Equal((0, 1, -1), (ScoreOf(2).Kills, ScoreOf(2).Hazards, ScoreOf(2).Score));
        // This is the teamkill: player 1's kills drop to -1 instead of rising.
        Kill(0, 1);
        Assert.Equal((-1, -1), (ScoreOf(1).Kills, ScoreOf(1).Score));
        // Each kill credited to a player emits one line with that player's new score. The hazard
        // death and the self-destruction emit none.
        Assert.Equal(new[] { "PlayerShowKillsEvent PlayerID=0 Score=0", "PlayerShowKillsEvent PlayerID=0 Score=1",
            "PlayerShowKillsEvent PlayerID=1 Score=-1" }, LinesOf("PlayerShowKillsEvent"));
        // There are four history slots for three players. Only player 0's two kills show, because
        // the teamkill adds no sprite.
        Assert.Equal(new[] { 2, 0, 0, 0 }, Find<DeathmatchScoringSystem>().KillSpriteHistory.Select(h => h.Count));
        // The value 0 equals player 0's 1 plus player 1's -1, which is the Red pair seen in the
        // score-screen test.
        Assert.Equal(0, Find<DeathmatchScoringSystem>().TeamScores["Red"]);
    }

    [Fact]
    public void WinTargetIsFiveEightOrTenForTwoThreeOrFourPlayers()
    {
        foreach (var (ships, target) in new[] { (new[] { "Vanguard", "Falcon" }, 5), (new[] { "Vanguard", "Falcon", "Viper" }, 8),
            (new[] { "Vanguard", "Falcon", "Viper", "Nomad" }, 10) }) {
            Start(ships.SelectMany(s => new[] { "--player", s }).Prepend("Arena").ToArray());
            Run(0.1f);
            Assert.Equal(target, Find<DeathmatchScoringSystem>().ScoreNeededToWin);
        }
    }

    [Fact]
    public void PlayersRespawnThreeSecondsAfterDeathButNotAfterTheWinNorInSurvival()
    {
        StartBattle(1);
        // Checking at 2.9 s and again at 3.1 s brackets the three-second respawn.
        DestroyShip(ShipOf(0), 1);
        Run(2.9f);
        Assert.Null(ShipOf(0));
        Run(0.2f);
        Assert.NotNull(ShipOf(0));
        // Player 1 already has one kill from the destruction above. These three kills bring it to
        // 4, and the next destruction makes 5, the two-player target, which triggers the single
        // WinEvent.
        for (int i = 0; i < 3; i++) {
            Kill(0, 1);
        }
        Run(2.2f);
        DestroyShip(ShipOf(0), 1);
        Assert.Single(LinesOf("WinEvent"));
        // No respawn follows the win: four seconds later player 0 is still absent and the spawn
        // count stays at 3.
        Run(4f);
        Assert.Null(ShipOf(0));
        Assert.Equal(3, LinesOf("PlayerSpawnedEvent").Count);

        Start("Arena", "--mode", "survival", "--seed", "1");
        Run(6f);
        DestroyShip(ShipOf(0), -1);
        Assert.Single(LinesOf("PlayerDestroyedEvent"));
        Run(4f);
        Assert.Null(ShipOf(0));
    }

    [Fact]
    public void AMissilePassesTheShieldToTheBodyAndACriticalShipExplodesForItsPlayer()
    {
        StartBattle(4, quiet: true);
        // Player 1's ship is the shooter and player 0's ship is the target, as the event lines
        // below show.
        var (shooter, target) = FaceOff();
        // A 1.3 s hold charges a missile, which destroys the target through its intact shield.
        Device(1).Press("Fire");
        Run(1.3f);
        Device(1).Release("Fire");
        Run(0.2f);
        Assert.Equal(new[] { "KillAwardedEvent Sprite=Vanguard PlayerID=0 DestroyerID=1" }, LinesOf("KillAwardedEvent"));
        Assert.Equal(new[] { "PlayerDestroyedEvent PlayerID=0 DestroyerID=1" }, LinesOf("PlayerDestroyedEvent"));
        Assert.InRange(GameObject.Find("Ship Wreckage").GetComponentsInChildren<ShipWreckage>().Length, 6, 9);

        StartBattle(4, quiet: true);
        (shooter, target) = FaceOff();
        // Two lasers 0.3 s apart: the first breaks the shield and the second empties the body.
        // This leaves the ship critical and invulnerable rather than destroyed, with the kill
        // already awarded but no PlayerDestroyedEvent yet.
        Tap(1, "Fire");
        Run(0.3f);
        Tap(1, "Fire");
        Run(0.2f);
        Assert.True(target.IsCritical && target.IsInvulnerable);
        Assert.Equal(0, target.GetComponentInChildren<ShipBodyBehaviour>().Health);
        Assert.Single(LinesOf("KillAwardedEvent"));
        Assert.Empty(LinesOf("PlayerDestroyedEvent"));
        Device(0).SetAxis("Move Horizontal", 1f);
        Run(1f);
        Assert.True(target.GetComponent<Rigidbody2D>().velocity.x > 20f);
        Device(0).SetAxis("Move Horizontal", 0f);
        Run(2.6f);
        // At 3.8 s after the body broke there has been no explosion. The shooter sits 5 units away
        // when the explosion comes within the next 0.5 s, and it is credited to the critical
        // ship's player.
        shooter.transform.position = target.transform.position + new Vector3(5f, 0f, 0f);
        Assert.Empty(LinesOf("PlayerDestroyedEvent"));
        Run(0.5f);
        Assert.Equal(new[] { "KillAwardedEvent Sprite=Vanguard PlayerID=0 DestroyerID=1", "KillAwardedEvent Sprite=Falcon PlayerID=1 DestroyerID=0" }, LinesOf("KillAwardedEvent"));
        Assert.Equal(new[] { "PlayerDestroyedEvent PlayerID=0 DestroyerID=1", "PlayerDestroyedEvent PlayerID=1 DestroyerID=0" }, LinesOf("PlayerDestroyedEvent"));
    }

    [Fact]
    public void AWarshipShotCreditsNobodyEvenAfterAPlayersHit()
    {
        StartBattle(1, quiet: true);
        // Player 1's laser hits the target first. The warship shot 4.2 s later still credits -1,
        // which counts as a hazard for player 0 and no kill for player 1.
        var (_, target) = FaceOff();
        Tap(1, "Fire");
        Run(4.2f);
        var shot = Object.Instantiate(Example.ArenaPrefabs.Current.WarshipProjectile, target.transform.position + new Vector3(-6f, 0f, 0f), Quaternion.identity);
        shot.GetComponent<WarshipProjectile>().InitProjectile(Vector3.right);
        Run(0.2f);
        Assert.Equal(new[] { "KillAwardedEvent Sprite=Vanguard PlayerID=0 DestroyerID=-1" }, LinesOf("KillAwardedEvent"));
        Assert.Equal((0, 1), (ScoreOf(0).Kills, ScoreOf(0).Hazards));
        Assert.Equal(0, ScoreOf(1).Kills);
    }

    [Fact]
    public void TheLaserCoolsDownAndAMissileNeedsTheFullHold()
    {
        StartBattle(1, quiet: true);
        ShipOf(1).transform.position = new Vector3(-60f, 0f, 0f);
        Device(1).SetAxis("Aim Horizontal", -1f);
        int Lasers() => Object.FindObjectsOfType<LaserProjectile>().Length;
        // A second tap 0.05 s after the first adds no laser yet, but 0.15 s later two are in
        // flight. So the cooldown ends between 0.1 and 0.25 s after a shot.
        Tap(1, "Fire");
        Run(0.05f);
        Assert.Equal(1, Lasers());
        Tap(1, "Fire");
        Run(0.05f);
        Assert.Equal(1, Lasers());
        Run(0.15f);
        Assert.Equal(2, Lasers());
        // Deactivated within the cooldown and back, the ship still fires below.
        var ship = ShipOf(1).gameObject;
        ship.SetActive(false);
        ship.SetActive(true);

        // Once the earlier lasers are gone, releasing a 1.15 s hold fires a plain laser and no
        // missile. A 1.3 s hold gives a missile and no new laser.
        Run(2f);
        Device(1).Press("Fire");
        Run(1.15f);
        Device(1).Release("Fire");
        Run(0.05f);
        Assert.Equal(1, Lasers());
        Assert.Empty(Object.FindObjectsOfType<MissileProjectile>());
        Device(1).Press("Fire");
        Run(1.3f);
        Device(1).Release("Fire");
        Run(0.05f);
        Assert.Single(Object.FindObjectsOfType<MissileProjectile>());
        Assert.Equal(1, Lasers());
    }

    [Fact]
    public void EveryFourthWaveBringsAFiveSecondBreakAndOneMoreBot()
    {
        Start("Arena", "--mode", "survival", "--seed", "1");
        Run(6.6f);
        ShipOf(0).IsInvulnerable = true;
        for (int wave = 1; wave <= 3; wave++) {
            // Wave 1's bot is already present, while each later bot arrives after the next-wave
            // delay, so those waits are longer. No break is announced before wave 3 is cleared.
            Run(wave == 1 ? 2.5f : 7f);
            Assert.Empty(LinesOf("SurvivalBreakTimeEvent"));
            DestroyShip(Bots().Single(), 0);
        }
        Assert.Equal("SurvivalBreakTimeEvent NextWaveNumber=4", Assert.Single(LinesOf("SurvivalBreakTimeEvent")));
        var countdown = Find<CountdownCanvas>();
        Assert.True(countdown.CountdownWindow.activeSelf);
        Assert.Equal("Take a breather", countdown.SurvivalTitleText.text);
        foreach (var second in new[] { 5, 4, 3, 2, 1 }) {
            Assert.Equal("Wave #4 starts in " + second, countdown.SurvivalNextWaveText.text);
            Run(1f);
        }
        // At 6.2 s into the break the text is hidden and there are still no bots. Wave 4 then
        // brings two bots, one more than each earlier wave.
        Run(1.2f);
        Assert.False(countdown.SurvivalNextWaveText.gameObject.activeSelf);
        Assert.Empty(Bots());
        Run(0.4f);
        Assert.Equal(2, Bots().Length);
    }

    [Fact]
    public void SurvivalScoreWithoutKillsHasNoBonusAndTheHighScoreIsKeptBetweenRuns()
    {
        var player = StartSurvivalAndDestroyTheFirstBot();
        player.IsInvulnerable = false;
        DestroyShip(player, 1);
        // The score is 1000 per kill plus floor(kill points / (1 + seconds survived)) * 35. For
        // example, surviving 9 s gives floor(1000 / 10) * 35 = 3500, for a total of 4500.
        int highScore = 1000 + (int)Mathf.Floor(1000 / (1 + Find<SurvivalArenaCanvas>().GameTimer)) * 35;

        Start("Arena", "--mode", "survival", "--seed", "1");
        Run(8f);
        DestroyShip(ShipOf(0), -1);
        var canvas = Find<SurvivalScoreCanvas>();
        // With no kills the bonus is floor(0 / (1 + time)) = 0, so all three figures read 0.
        Assert.Equal(("0", "0", "0"), (canvas.KillsScoreText.text, canvas.TimeBonusText.text, canvas.TotalText.text));
        Run(5f);
        // The first run's score survives the restart as the stored high score. Because this run
        // scores lower, the new-high-score label stays transparent.
        Assert.Equal(highScore, ZPlayerPrefs.GetInt("HighScore"));
        Assert.Equal(highScore.ToString("n0"), canvas.HighScoreText.text);
        Assert.Equal(0f, canvas.NewHighScoreLabel.color.a);
    }
}
