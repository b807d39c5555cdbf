/*
 * Drives the Arena scene frame by frame and checks the rules each hazard and service keeps. It
 * covers how asteroids split, reflect, grow, resist and get recycled, when storms and the warship
 * act, how long an explosion's fire bites, and how out-of-bounds, pause, achievements and the
 * background behave. Each test starts a scene, arranges ships and asteroids with the HazardTest
 * helpers, and advances simulated time with Run. It then asserts on component state, logged event
 * lines and achievement flags. Pooled objects carry over between uses, so several tests check both
 * what a reused object keeps and what it must reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and error paths behind the Arena's hazards and services.
/// </summary>
public class HazardRulesTests : HazardTest
{
    /// <summary>
    /// Twenty large asteroids are broken so that the sets of piece counts cover every allowed
    /// value; with fewer tries a rarely drawn count could be missing and the exact-set assertions
    /// would fail by chance. After every break the health pool must still equal the summed starting
    /// health of the active field.
    /// </summary>
    [Fact]
    public void Asteroids_LargeBreaksIntoOneToThreeMediumsAndTwoOrThreeSmalls_MediumIntoTwoOrThreeSmalls_IceStaysIce()
    {
        StartBattle(2);
        var system = Find<AsteroidSystem>();
        var mediumCounts = new HashSet<int>();
        var smallCounts = new HashSet<int>();
        for (int i = 0; i < 20; i++) {
            var pieces = Break(system.SpawnAsteroidAt(Vector2.zero, AsteroidType.LARGE));
            mediumCounts.Add(pieces.Count(a => a.Type == AsteroidType.MEDIUM));
            smallCounts.Add(pieces.Count(a => a.Type == AsteroidType.SMALL));
            Assert.Equal(FieldHealth(), system.CurrentAsteroidHealthPool);
        }
        // Comparing the sorted sets asserts that every medium count from 1 to 3 occurred and none
        // outside it; the same holds for small counts of 2 or 3.
        Assert.Equal(new[] { 1, 2, 3 }, mediumCounts.OrderBy(n => n));
        Assert.Equal(new[] { 2, 3 }, smallCounts.OrderBy(n => n));

        for (int i = 0; i < 6; i++) {
            var pieces = Break(system.SpawnAsteroidAt(Vector2.zero, AsteroidType.MEDIUM));
            // A broken medium yields only smalls, and a broken small yields nothing, so the split
            // chain ends after three sizes.
            Assert.All(pieces, a => Assert.Same(AsteroidType.SMALL, a.Type));
            Assert.InRange(pieces.Count, 2, 3);
        }
        Assert.Empty(Break(system.SpawnAsteroidAt(Vector2.zero, AsteroidType.SMALL)));

        // Ice keeps its reflective kind in every piece it breaks into, and the pool invariant
        // holds once more afterwards.
        var icePieces = Break(LargeAsteroid(0f, 0f, a => a.IsReflective).gameObject);
        Assert.Contains(icePieces, a => a.Type == AsteroidType.MEDIUM);
        Assert.All(icePieces, a => Assert.True(a.IsReflective));
        Assert.Equal(FieldHealth(), system.CurrentAsteroidHealthPool);
    }

    [Fact]
    public void Asteroids_IceReflectsALaserThatStaysItsShootersAndCountsForTheAchievement_ThePooledLaserComesBackUnreflected()
    {
        // Player 1 at the origin fires right at ice 20 units away, and player 0's ship sits 15
        // units behind the shooter. The returning laser must hit that ship and still be credited
        // to player 1. The same pooled laser is then fired upward to check that its reflected flag
        // and direction were reset.
        StartBattle(1);
        ClearField();
        Place(ShipOf(1), 0f, 0f);
        Place(ShipOf(0), -15f, 0f);
        var ice = LargeAsteroid(20f, 0f, a => a.IsReflective);
        Shoot(1f, 0f);
        Run(0.1f);
        // After 0.1 s exactly one laser exists; it is already reflected, still owned by player 1,
        // and moving with negative x back toward ship 0.
        var laser = Assert.Single(UnityEngine.Object.FindObjectsOfType<LaserProjectile>());
        Assert.True(laser.IsReflected);
        Assert.Equal(1, laser.OwnerID);
        Assert.True(laser.GetComponent<Rigidbody2D>().velocity.x < 0f);
        Run(0.2f);

        // The reflecting hit leaves the ice at health 3, and exactly one
        // ReflectedProjectileHitEvent is logged, for owner 1. Ship 0's shield drops to 0 with
        // player 1 as its last hitter, which also unlocks REFLECT_SHOT.
        Assert.Equal(3, ice.Health);
        Assert.Equal(new[] { "ReflectedProjectileHitEvent OwnerID=1" }, LinesOf("ReflectedProjectileHitEvent"));
        var shield = ShipOf(0).GetComponentInChildren<ShieldBehaviour>();
        Assert.Equal(0, shield.Health);
        Assert.Equal(1, shield.LastHitPlayerID);
        Assert.True(Achieved("REFLECT_SHOT"));
        // The laser is only deactivated after hitting the shield, so the next shot takes the same
        // object back out of the pool, which Assert.Same checks.
        Assert.False(laser.gameObject.activeSelf);

        Shoot(0f, 1f);
        Assert.Same(laser, Assert.Single(UnityEngine.Object.FindObjectsOfType<LaserProjectile>()));
        Assert.False(laser.IsReflected);
        Assert.True(laser.GetComponent<Rigidbody2D>().velocity.y > 0f);
    }

    /// <summary>
    /// Each of three hits scales the explosive by 1.15 and costs one health: hit 1 gives 1.15 and
    /// health 3, hit 2 gives 1.3225 and health 2, hit 3 gives about 1.521 and health 1. Ship 0 is
    /// parked at (-40, 40), out of the line of fire and the blast.
    /// </summary>
    [Fact]
    public void Asteroids_ExplosiveGrowsOnEachHitThenExplodes_ItsPooledObjectStartsOverPlain()
    {
        StartBattle(1);
        ClearField();
        Place(ShipOf(1), 0f, 0f);
        Place(ShipOf(0), -40f, 40f);
        var explosive = LargeAsteroid(20f, 0f, a => a.IsExplosive);
        for (int hit = 1; hit <= 3; hit++) {
            Shoot(1f, 0f);
            Run(0.25f);
            // The scale is compared to three decimal places.
            Assert.Equal(Math.Pow(1.15, hit), explosive.transform.localScale.x, 3);
            Assert.Equal(4 - hit, explosive.Health);
        }
        // The fourth hit; its object goes back to the pool and is the next one taken.
        explosive.ApplyDamage(1);
        // Spawning a medium right after the explosion must reuse the explosive's object. It must
        // come back at unit scale, not explosive, with LastHitPlayerID -1 and a medium's health of
        // 2.
        var reused = Find<AsteroidSystem>().SpawnAsteroidAt(new Vector2(60f, 0f), AsteroidType.MEDIUM).GetComponent<Asteroid>();
        Assert.Same(explosive, reused);
        Assert.Equal(Vector3.one, reused.transform.localScale);
        Assert.False(reused.IsExplosive);
        Assert.Equal(-1, reused.LastHitPlayerID);
        Assert.Equal(2, reused.Health);

        // Exactly one blast exists, left within 1 unit of where the explosive sat at (20, 0). It
        // has origin ExplosiveAsteroid, radius 12, and is credited to player 1, whose lasers made
        // the earlier hits.
        var blast = Assert.Single(UnityEngine.Object.FindObjectsOfType<Megasplosive>());
        Assert.Equal(MegasplosiveSpawner.Origins.ExplosiveAsteroid, blast.Origin);
        Assert.Equal(1, blast.LastHitPlayerID);
        Assert.Equal(12f, blast.ExplosionMaxRadius);
        Assert.InRange(Vector2.Distance(blast.transform.position, new Vector2(20f, 0f)), 0f, 1f);
    }

    [Fact]
    public void Asteroids_IndestructibleIsHeavyAndKnockedBackByAShotButNotBroken_ASmallOneFliesThroughAShip()
    {
        // The indestructible rock starts at rest, and one laser only nudges it. After 0.1 s its x
        // speed is between 0.5 and 1 with almost no y, its health is 999, the laser is used up and
        // no destruction is logged.
        StartBattle(1);
        ClearField();
        Place(ShipOf(1), 0f, 0f);
        var rock = LargeAsteroid(20f, 0f, a => a.IsIndestructible);
        Assert.Equal(0f, rock.GetComponent<Rigidbody2D>().velocity.magnitude);
        Shoot(1f, 0f);
        Run(0.1f);

        var velocity = rock.GetComponent<Rigidbody2D>().velocity;
        // Heavy (mass 40, not the large type's 8): the push moves it under 1 unit/s.
        Assert.True(velocity.x > 0.5f && velocity.x < 1f && Math.Abs(velocity.y) < 0.1f);
        Assert.Equal(999, rock.Health);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LaserProjectile>());
        Assert.Empty(LinesOf("EntityDestroyedEvent"));

        // A regular small asteroid flies through ship 1's place instead of bouncing off it.
        var small = Find<AsteroidSystem>().SpawnAsteroidAt(new Vector2(0f, 10f), AsteroidType.SMALL).GetComponent<Rigidbody2D>();
        small.velocity = new Vector2(0f, -20f);
        Run(1f);
        Assert.Equal(-20f, small.velocity.y, 3);
    }

    [Fact]
    public void Asteroids_AStrayBeyondTheMarginIsRemovedAndTheFieldRefillsFromTheEdges()
    {
        // One large asteroid is moved to x = 200 and another to x = 150. Only the one at 200 may
        // be recycled within 1.1 s, so the removal margin lies between the two. The lambda returns
        // null while the stray is active and the system once it is gone, which ends RunUntil.
        StartBattle(1);
        Run(0.5f);
        var system = Find<AsteroidSystem>();
        var field = Field();
        var stray = field.First(a => a.Type == AsteroidType.LARGE);
        var inside = field.Last(a => a != stray);
        stray.transform.position = new Vector3(200f, 0f, 0f);
        inside.transform.position = new Vector3(150f, 0f, 0f);
        int pool = system.CurrentAsteroidHealthPool;
        RunUntil(() => stray.gameObject.activeSelf ? null : system, 1.1f);

        Assert.True(inside.gameObject.activeSelf);
        // The removal subtracts exactly the stray's starting health, so the pool still equals the
        // field's health.
        Assert.Equal(pool - stray.GetStartingHealth(), system.CurrentAsteroidHealthPool);
        Assert.Equal(FieldHealth(), system.CurrentAsteroidHealthPool);
        // The refill's asteroids, new or taken back from the pool, appear in one frame.
        var last = new Dictionary<Asteroid, Vector3>();
        var added = new List<Asteroid>();
        // Each frame the field is compared with the frame before. An asteroid counts as added if
        // it is new or jumped more than 5 units, which catches a pooled object reappearing
        // elsewhere. The added list is overwritten every frame, so once the pool reaches 36 it
        // holds only that last frame's arrivals. Those must lie within 1 unit of |x| = 160 or |y|
        // = 107.5.
        RunUntil(() => {
            var now = Field();
            added = now.Where(a => !last.ContainsKey(a) || Vector2.Distance(last[a], a.transform.position) > 5f).ToList();
            last = now.ToDictionary(a => a, a => a.transform.position);
            return system.CurrentAsteroidHealthPool >= 36 ? system : null;
        }, 2.1f);
        Assert.NotEmpty(added);
        Assert.All(added, a => Assert.True(Math.Abs(Math.Abs(a.transform.position.x) - 160f) < 1f
            || Math.Abs(Math.Abs(a.transform.position.y) - 107.5f) < 1f));
    }

    [Fact]
    public void Asteroids_AStormLaysAsteroidsOffOneEdgeThrowsThemIn3sLaterAndComesBack52sOrMoreLater()
    {
        // Seed 9 fixes the random schedule, and the first storm's warning bar must turn visible
        // between 15 and 49.3 s. The bars are ordered top, right, bottom, left, and the edge
        // checks below index by that order.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "9");
        var storms = Find<AsteroidStormSystem>();
        var bars = new[] { storms.FlashingBarTopImage, storms.FlashingBarRightImage, storms.FlashingBarBottomImage, storms.FlashingBarLeftImage };
        var bar = RunUntil(() => bars.FirstOrDefault(b => b.color.a > 0f), 50f);
        float first = Time.time;
        Assert.InRange(first, 15f, 49.3f);
        // Each asteroid's momentum as it enters the field: a pooled one keeps the drift of its last use.
        var entered = new Dictionary<Asteroid, Vector2>();
        // For 2.5 s after the warning, each asteroid's momentum is recorded in the first frame it
        // is seen in the field.
        for (; Time.time < first + 2.5f; Run(EngineHost.FrameDuration)) {
            foreach (var a in Field().Where(a => !entered.ContainsKey(a))) {
                entered[a] = Momentum(a);
            }
        }

        Assert.Equal(1f, bar.color.a);
        // The laid asteroids are those beyond |x| 200 or |y| 130. There must be 35 to 59 of them,
        // all past the edge that the flashing bar marks; for example, bar index 1 (right) requires
        // x > 120.
        var laid = Field().Where(a => Math.Abs(a.transform.position.x) > 200f || Math.Abs(a.transform.position.y) > 130f).ToList();
        Assert.InRange(laid.Count, 35, 59);
        var side = Array.IndexOf(bars, bar);
        Func<Vector3, bool> beyondItsEdge = new Func<Vector3, bool>[] { p => p.y > 67.5f, p => p.x > 120f, p => p.y < -67.5f, p => p.x < -120f }[side];
        Assert.All(laid, a => Assert.True(beyondItsEdge(a.transform.position)));
        // Not thrown yet: bumping into each other only trades momentum within the line.
        var change = laid.Aggregate(Vector2.zero, (sum, a) => sum + Momentum(a) - entered[a]);
        Assert.InRange(change.magnitude, 0f, 0.1f);
        // About 3.1 s after the warning, every laid asteroid has a velocity with a positive dot
        // product against the vector from it to the origin, so each moves inward. 2.1 s later the
        // bar is hidden again.
        Run(0.6f);
        Assert.All(laid, a => Assert.True(Dot(a.GetComponent<Rigidbody2D>().velocity, -a.transform.position) > 0f));
        Run(2.1f);
        Assert.Equal(0f, bar.color.a);

        // The next storm's bar must not appear sooner than 52 s after the first.
        RunUntil(() => bars.FirstOrDefault(b => b.color.a > 0f), 80f);
        Assert.True(Time.time - first >= 52f);
    }

    [Fact]
    public void Warship_FiresEvery335sFrom25sTo130sAfterItAppears()
    {
        // Seed 3 makes the warship appear within 35 s. Each frame, a projectile that was absent
        // the frame before counts as a new shot, timed from the warship's appearance. There must
        // be 31 shots: the first at 28.3 to 29 s, then gaps of 3 to 3.6 s. For example, 28.6 + 30
        // × 3.35 ≈ 129.1, which is still under 130.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "3");
        RunUntil(Find<BattleshipBehaviour>, 35f);
        float appeared = Time.time;
        var shots = new List<float>();
        var flying = new HashSet<WarshipProjectile>();
        while (Time.time < appeared + 140f) {
            Run(EngineHost.FrameDuration);
            var now = UnityEngine.Object.FindObjectsOfType<WarshipProjectile>();
            shots.AddRange(now.Where(p => !flying.Contains(p)).Select(p => Time.time - appeared));
            flying = new HashSet<WarshipProjectile>(now);
        }

        Assert.Equal(31, shots.Count);
        Assert.InRange(shots[0], 28.3f, 29f);
        Assert.All(shots.Zip(shots.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 3f, 3.6f));
        Assert.True(shots.Last() < 130f);
    }

    [Fact]
    public void Warship_ItsSpriteFollowsItsHealth_DestroyedItGoesOffInAChainOfExplosionsForTheLastHitter()
    {
        // The sprite follows thresholds of the starting health. With full = 50, the first damage
        // leaves (int)(50 × 0.6) = 30 and shows Damaged1; the second leaves (int)(50 × 0.3) = 15
        // and shows Damaged2.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "3");
        var warship = RunUntil(Find<BattleshipBehaviour>, 35f);
        Run(0.5f);
        var sprite = warship.GetComponentInChildren<SpriteRenderer>();
        Assert.Same(warship.BattleshipHealthySprite, sprite.sprite);
        int full = warship.Health;
        Assert.InRange(full, 40, 79);
        warship.ApplyDamage(full - (int)(full * 0.6f));
        Assert.Same(warship.BattleshipDamaged1Sprite, sprite.sprite);
        warship.ApplyDamage(warship.Health - (int)(full * 0.3f));
        Assert.Same(warship.BattleshipDamaged2Sprite, sprite.sprite);

        // Player 0's laser hit last; in the warship's first 25 s, player 1's melee dash (13) kills it.
        warship.LastHitPlayerID = 0;
        // With health left at 13, player 1's dash is the killing blow while LastHitPlayerID reads
        // 0, so the blasts must be credited to the dasher, not the earlier hitter. Player 1 fires
        // first, then after 1.3 s is put 24.5 units left of the warship and boosts into it.
        warship.ApplyDamage(warship.Health - 13);
        var ship = ShipOf(1);
        Device(1).SetAxis("Aim Horizontal", 1f);
        Device(1).Press("Fire");
        Run(1.3f);
        ship.transform.position = warship.transform.position - new Vector3(24.5f, 0f, 0f);
        Device(1).Press("Boost");
        RunUntil(() => warship.Health > 0 ? null : warship, 0.3f);
        // The ship goes back to the origin, away from the warship, before the chain of blasts
        // runs. The destroyed warship shows its destroyed sprite, and its collider is switched
        // off.
        Place(ship, 0f, 0f);
        Assert.Same(warship.BattleshipDestroyedSprite, sprite.sprite);
        Assert.False(warship.GetComponent<PolygonCollider2D>().enabled);
        var blasts = new List<(float Time, Megasplosive Blast)>();
        // Over 3.5 s each new Megasplosive is recorded with the time it first appeared. There must
        // be five radius-12 blasts about 0.35 s apart, then a radius-25 one about 1.05 s after the
        // fifth. All have origin Warship and are credited to player 1, and the warship is gone at
        // the end.
        for (float end = Time.time + 3.5f; Time.time < end; Run(EngineHost.FrameDuration)) {
            foreach (var blast in UnityEngine.Object.FindObjectsOfType<Megasplosive>().Where(b => blasts.All(seen => seen.Blast != b))) {
                blasts.Add((Time.time, blast));
            }
        }

        Assert.Equal(new[] { 12f, 12f, 12f, 12f, 12f, 25f }, blasts.Select(b => b.Blast.ExplosionMaxRadius));
        Assert.All(blasts, b => Assert.Equal(MegasplosiveSpawner.Origins.Warship, b.Blast.Origin));
        Assert.All(blasts, b => Assert.Equal(1, b.Blast.LastHitPlayerID));
        Assert.All(blasts.Take(4).Zip(blasts.Skip(1).Take(4), (a, b) => b.Time - a.Time), gap => Assert.InRange(gap, 0.33f, 0.37f));
        Assert.InRange(blasts[5].Time - blasts[4].Time, 1.03f, 1.07f);
        Assert.Null(Find<BattleshipBehaviour>());
    }

    [Fact]
    public void Explosions_TheFireDamagesWhatItReachesWithinItsFirstSecondOnly()
    {
        // Three indestructible rocks are placed: one 8 units from the centre and two at (100,
        // ±30), outside the fire. At 0.9 s the near rock has lost 2 and the far ones nothing.
        // Moving 'late' into the fire at about 0.9 s still costs it 2. 'tooLate' is moved in at
        // about 1.1 s and takes nothing, and the near rock is not hit again.
        StartBattle(1);
        ClearField();
        Place(ShipOf(0), -100f, 50f);
        Place(ShipOf(1), -100f, -50f);
        var near = LargeAsteroid(8f, 0f, a => a.IsIndestructible);
        var late = LargeAsteroid(100f, 30f, a => a.IsIndestructible);
        var tooLate = LargeAsteroid(100f, -30f, a => a.IsIndestructible);
        Blast();
        Run(0.9f);
        Assert.Equal(998, near.Health);
        Assert.Equal(1000, late.Health);

        Place(late, 0f, 10f);
        Run(0.2f);
        Place(tooLate, 0f, -10f);
        Run(0.5f);
        Assert.Equal(998, late.Health);
        Assert.Equal(1000, tooLate.Health);
        Assert.Equal(998, near.Health);
    }

    [Fact]
    public void Explosions_AWreckInTheFireBlowsUpAndItsShockwavePushesEachObjectOnce()
    {
        // A ShipWrecked is built by hand with a body, a radius-4 collider, its own spawner and the
        // prefab's explosion effect. A frame passes before it is placed 10 units from the centre.
        // The first blast reaches only the wreck, which Unity's destroyed-object check then
        // reports gone, and the wreck sets off a second blast of radius 10.
        StartBattle(1);
        ClearField();
        Place(ShipOf(0), -100f, 50f);
        Place(ShipOf(1), -100f, -50f);
        var wreck = new GameObject("Ship Wrecked");
        wreck.AddComponent<Rigidbody2D>();
        wreck.AddComponent<CircleCollider2D>().radius = 4f;
        var wrecked = wreck.AddComponent<ShipWrecked>();
        wrecked.MegasplosiveSpawner = wreck.AddComponent<MegasplosiveSpawner>();
        wrecked.ShipExplosionEffect = ArenaPrefabs.Current.ShipExplosion;
        Run(0.1f);
        Place(wreck.transform, 10f, 0f);
        // Beyond the first blast's reach (12): the heavy rock is not pushed out of its way in time.
        var rock = LargeAsteroid(19f, 0f, a => a.IsIndestructible);
        var first = Blast();
        Run(0.5f);

        Assert.False(wreck);
        var second = UnityEngine.Object.FindObjectsOfType<Megasplosive>().Single(b => b != first);
        Assert.Equal(10f, second.ExplosionMaxRadius);
        Assert.Equal(new[] { wreck }, first.CollidedObjects);
        Assert.Equal(new[] { rock.gameObject }, second.CollidedObjects);
        var body = rock.GetComponent<Rigidbody2D>();
        // The second blast's centre is at x = 10 and the rock sits at x = 19, 9 units away. The
        // falloff is 1 - 9/10 = 0.1, so the expected speed is 2 × 500 × 0.1 = 100 divided by the
        // rock's mass. Each blast lists its one hit object once in CollidedObjects.
        Assert.Equal(2f * 500f * (1f - 9f / 10f) / body.mass, body.velocity.x, 2);
        Assert.Equal(998, rock.Health);
    }

    [Fact]
    public void OutOfBounds_ComingBackCancelsTheSelfDestruct_TheNextExitCountsAFull3s()
    {
        // Player 1 drives right until the self-destruct turns on, then left until it turns off.
        // The second exit must take a full 3 s: there is no destruction after 2.8 s and one after
        // 3.1 s.
        StartBattle(1);
        var marker = UnityEngine.Object.FindObjectsOfType<PlayerMarker>().Single(m => m.PlayerID == 1);
        var selfDestruct = marker.GetComponent<SelfDestruct>();
        Device(1).SetAxis("Move Horizontal", 1f);
        RunUntil(() => selfDestruct.Active ? selfDestruct : null, 5f);
        Device(1).SetAxis("Move Horizontal", -1f);
        RunUntil(() => selfDestruct.Active ? null : selfDestruct, 2.5f);
        Device(1).SetAxis("Move Horizontal", 0f);
        // Coming back logs exactly one inside-of-bounds line beyond the first two and hides the
        // marker's render again. Four seconds with the stick released bring no destruction.
        Assert.Single(LinesOf("PlayerInsideOfBoundsEvent").Skip(2));
        Assert.False(marker.CameraRenderGameObject.GetComponent<MeshRenderer>().enabled);
        Run(4f);
        Assert.Empty(LinesOf("PlayerDestroyedEvent"));

        Device(1).SetAxis("Move Horizontal", 1f);
        RunUntil(() => selfDestruct.Active ? selfDestruct : null, 5f);
        Run(2.8f);
        Assert.Empty(LinesOf("PlayerDestroyedEvent"));
        Run(0.3f);
        Assert.Single(LinesOf("PlayerDestroyedEvent"));
    }

    [Fact]
    public void Pause_NotBeforeFight_ResumeButtonContinues_BackToMenuLeavesWithTimeRunning()
    {
        // Each Input row gives time, player, action and kind; rows with '-' select or submit UI
        // buttons. The Escape at 5 s comes before the fight and changes nothing. At 9 s the game
        // pauses, at 10 s Resume is submitted, and at 11 s it pauses again. Back To Menu is then
        // chosen, and leaving that way must restore timeScale 1.
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", "1");
        Input("5, 0, Escape, tap", "9, 0, Escape, tap", "10, -, submit", "11, 1, Escape, tap",
            "12, -, select, Back To Menu Button", "12.5, -, submit");
        Run(6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Game.State.Playing, Game.instance.CurrentState);

        Run(3.5f);
        Assert.Equal(Game.State.Paused, Game.instance.CurrentState);
        Run(1f);
        Assert.Equal(Game.State.Playing, Game.instance.CurrentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Find<PauseSystem>().PauseMenu.activeSelf);

        Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Run(2f);
        Assert.Contains("scene Menu", Lines);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Game.State.Playing, Game.instance.CurrentState);
    }

    [Fact]
    public void Achievements_InDeathmatchEachCounterUnlocksOnceOnItsEventsAndIsStored()
    {
        // Each event goes out in its own frame. Two reflected hits unlock REFLECT_SHOT once, a
        // 2-kill melee unlocks only MELEE_2_KILLS, and a 3-kill one adds MELEE_3_KILLS.
        // Warship-explosion kills count whoever the destroyer is, even -1: the second unlocks the
        // 2-kill achievement and the third the 3-kill one.
        StartBattle(1);
        Emit(new ReflectedProjectileHitEvent(1), new ReflectedProjectileHitEvent(0));
        Emit(new MeleeKillEvent(2, 0));
        Assert.True(Achieved("MELEE_2_KILLS"));
        Assert.False(Achieved("MELEE_3_KILLS"));
        Emit(new MeleeKillEvent(3, 1));
        Emit(new DestroyedByMegasplosiveEvent(0, MegasplosiveSpawner.Origins.Warship));
        Assert.False(Achieved("WARSHIP_EXPLOSION_2_KILLS"));
        Emit(new DestroyedByMegasplosiveEvent(1, MegasplosiveSpawner.Origins.Warship));
        Assert.True(Achieved("WARSHIP_EXPLOSION_2_KILLS"));
        Assert.False(Achieved("WARSHIP_EXPLOSION_3_KILLS"));
        Emit(new DestroyedByMegasplosiveEvent(-1, MegasplosiveSpawner.Origins.Warship));
        // Of these, a Critical kill with destroyer -1 unlocks KILL_1_WITH_CRITICAL and the
        // ExplosiveAsteroid kill unlocks EXPLOSIVE_ASTEROID. The Default origin and the bot kill
        // unlock nothing in deathmatch.
        Emit(new DestroyedByMegasplosiveEvent(-1, MegasplosiveSpawner.Origins.Critical),
            new DestroyedByMegasplosiveEvent(1, MegasplosiveSpawner.Origins.ExplosiveAsteroid),
            new DestroyedByMegasplosiveEvent(1, MegasplosiveSpawner.Origins.Default), new BotKillAwardedEvent(1, 0));

        var unlocked = new[] { "REFLECT_SHOT", "MELEE_2_KILLS", "MELEE_3_KILLS", "WARSHIP_EXPLOSION_2_KILLS",
            "WARSHIP_EXPLOSION_3_KILLS", "KILL_1_WITH_CRITICAL", "EXPLOSIVE_ASTEROID" };
        // Exactly these seven achievement names must be set, and each must log exactly one unlock
        // line, so nothing unlocks twice.
        Assert.Equal(unlocked.OrderBy(n => n), Enum.GetNames(typeof(SteamAchievements.AchievementAPINames)).Where(Achieved).OrderBy(n => n));
        Assert.Equal(unlocked.Select(n => "log Achievement '" + n + "' unlocked!").OrderBy(l => l),
            Lines.Where(l => l.StartsWith("log Achievement")).OrderBy(l => l));
    }

    [Fact]
    public void Achievements_InSurvivalOnlyThePlayersDeedsCount_The100thBotKillUnlocksItsAchievement()
    {
        // Player 1's deeds unlock nothing in survival, and the same deeds by player 0 unlock all
        // three achievements.
        Start("Arena", "--mode", "survival", "--seed", "1");
        Run(8f);
        Emit(new ReflectedProjectileHitEvent(1), new MeleeKillEvent(2, 1),
            new DestroyedByMegasplosiveEvent(1, MegasplosiveSpawner.Origins.ExplosiveAsteroid));
        Assert.False(Achieved("REFLECT_SHOT") || Achieved("MELEE_2_KILLS") || Achieved("EXPLOSIVE_ASTEROID"));
        Emit(new ReflectedProjectileHitEvent(0), new MeleeKillEvent(2, 0),
            new DestroyedByMegasplosiveEvent(0, MegasplosiveSpawner.Origins.ExplosiveAsteroid));
        Assert.True(Achieved("REFLECT_SHOT") && Achieved("MELEE_2_KILLS") && Achieved("EXPLOSIVE_ASTEROID"));
        // The warship's explosion takes three ships in one frame: both of its achievements unlock.
        for (int i = 0; i < 3; i++) Events.instance.Emit(new DestroyedByMegasplosiveEvent(0, MegasplosiveSpawner.Origins.Warship));
        Run(EngineHost.FrameDuration);
        Assert.True(Achieved("WARSHIP_EXPLOSION_2_KILLS") && Achieved("WARSHIP_EXPLOSION_3_KILLS"));

        // 99 bot kills, one per frame, unlock FIRST_BOT_KILL but not BOT_KILLS_100, which needs
        // the hundredth.
        Emit(Enumerable.Range(0, 99).Select(_ => new BotKillAwardedEvent(1, 0)).ToArray());
        Assert.True(Achieved("FIRST_BOT_KILL"));
        Assert.False(Achieved("BOT_KILLS_100"));
        Emit(new BotKillAwardedEvent(1, 0));
        Assert.True(Achieved("BOT_KILLS_100"));
    }

    [Fact]
    public void Background_ARandomEnvironmentIsAppliedWhole_CloudParticlesAreOnByDefault()
    {
        // Seed 2 picks an environment, which is identified by its sky colour. Its equator colour,
        // every background tile's sprite and its objects clone must all match that same
        // environment, and no other environment's objects may exist.
        Start("Arena", "--seed", "2");
        Run(0.1f);
        var environment = Assets.Environments.Single(e => e.SkyColor.Equals(RenderSettings.ambientSkyColor));
        Assert.Equal(environment.EquatorColor, RenderSettings.ambientEquatorColor);
        Assert.All(Find<BackgroundMatrixSystem>().GetComponentsInChildren<SpriteRenderer>(), tile => Assert.Same(environment.BackgroundImage, tile.sprite));
        Assert.NotNull(GameObject.Find(environment.EnvironmentName + " Objects(Clone)"));
        Assert.Single(Assets.Environments, e => GameObject.Find(e.EnvironmentName + " Objects(Clone)") != null);
        Assert.True(Find<CloudParticlesConfig>().LitCloud.activeSelf);
    }

    /// <summary>
    /// Momentum as a vector: the body's velocity times its mass.
    /// </summary>
    private static Vector2 Momentum(Asteroid asteroid) => asteroid.GetComponent<Rigidbody2D>().velocity * asteroid.GetComponent<Rigidbody2D>().mass;

    /// <summary>
    /// Breaks an asteroid with one blow and returns the new asteroids of the field.
    /// </summary>
    private static List<Asteroid> Break(GameObject asteroid)
    {
        // The field is snapshotted before the blow, and the result is whatever active asteroids
        // were not in it. Damage equal to the current health brings the asteroid to zero in one
        // call.
        var before = Field();
        var target = asteroid.GetComponent<Asteroid>();
        target.ApplyDamage(target.Health);
        return Field().Except(before).ToList();
    }

    /// <summary>
    /// An explosion at the centre as an explosive asteroid makes it (radius 12, no push), from a
    /// spawner of its own.
    /// </summary>
    private Megasplosive Blast()
    {
        // The blast object sits at the world origin with only a spawner on it, and a frame runs
        // before the radius is set and Spawn is called. Single() requires that no other
        // Megasplosive is in the scene.
        var spawner = new GameObject("Blast").AddComponent<MegasplosiveSpawner>();
        Run(EngineHost.FrameDuration);
        spawner.ExplosionMaxRadius = 12f;
        spawner.Spawn();
        return UnityEngine.Object.FindObjectsOfType<Megasplosive>().Single();
    }

    /// <summary>
    /// Game events sent into the running scene's bus as the game sends them, a frame for each.
    /// </summary>
    private void Emit(params GameEvent[] events)
    {
        // Running a frame after each event lets it be handled before the next one arrives. This
        // differs from emitting several events directly within one frame.
        foreach (var e in events) {
            Events.instance.Emit(e);
            Run(EngineHost.FrameDuration);
        }
    }
}
