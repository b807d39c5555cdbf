using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the arena tests share: a battle to start, finding and placing ships, pressing buttons and
/// the game's own ways a ship is destroyed or a kill is awarded.
/// </summary>
public abstract class ArenaTest : GameTest
{
    protected static ShipBehaviour ShipOf(int playerID) =>
        Object.FindObjectsOfType<ShipBehaviour>().FirstOrDefault(s => !s.IsBot && !s.IsDestroyed && s.PlayerID == playerID);

    protected static ScoreData ScoreOf(int playerID) => Find<DeathmatchScoringSystem>().ScoreList.Single(s => s.PlayerID == playerID);

    protected static ShipBehaviour[] Bots() => Object.FindObjectsOfType<ShipBehaviour>().Where(s => s.IsBot && !s.IsDestroyed).ToArray();

    protected static Text TextOf(GameObject parent, string child) => parent.transform.Find(child).GetComponent<Text>();

    protected void Tap(int device, string action)
    {
        Device(device).Press(action);
        Run(Example.InputScript.TapLength);
        Device(device).Release(action);
    }

    /// <summary>
    /// A two-player deathmatch (Vanguard, Falcon) just after FIGHT (7.7 s): both ships are in and
    /// can be hit. A quiet one has no asteroids, storms or warship, so shots reach their target.
    /// </summary>
    protected void StartBattle(int seed, bool quiet = false)
    {
        Start("Arena", "--player", "Vanguard", "--player", "Falcon", "--seed", seed.ToString());
        if (quiet) {
            foreach (var name in new[] { "AsteroidSystem", "AsteroidStormSystem", "WarshipSpawningSystem" }) {
                GameObject.Find(name).SetActive(false);
            }
        }
        Run(8f);
    }

    /// <summary>
    /// A survival run (seed 1) whose invulnerable player has destroyed the first bot; returns the player's ship.
    /// </summary>
    protected ShipBehaviour StartSurvivalAndDestroyTheFirstBot()
    {
        Start("Arena", "--mode", "survival", "--seed", "1");
        Run(6.6f);
        var player = ShipOf(0);
        player.IsInvulnerable = true;
        Run(2.5f);
        DestroyShip(Bots().Single(), 0);
        return player;
    }

    protected static void Place(Component thing, float x, float y)
    {
        thing.transform.position = new Vector3(x, y, 0f);
        thing.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>
    /// Player 1's ship at the centre, aiming up at player 0's ship 15 units above; both at rest.
    /// </summary>
    protected (ShipBehaviour shooter, ShipBehaviour target) FaceOff()
    {
        var (shooter, target) = (ShipOf(1), ShipOf(0));
        Place(shooter, 0f, 0f);
        Place(target, 0f, 15f);
        Device(1).SetAxis("Aim Vertical", 1f);
        Run(0.1f);
        return (shooter, target);
    }

    /// <summary>
    /// A hit of 2 on the body, as a missile that got through: the ship is destroyed, credited to
    /// destroyerID.
    /// </summary>
    protected static void DestroyShip(ShipBehaviour ship, int destroyerID)
    {
        var body = ship.GetComponentInChildren<ShipBodyBehaviour>();
        body.LastHitPlayerID = destroyerID;
        body.ApplyDamage(2);
    }

    /// <summary>
    /// A kill of a player's ship as the body emits it (the ship's sprite, the victim, the killer).
    /// </summary>
    protected static void Kill(int playerID, int destroyerID, string ship = "Falcon") =>
        Events.instance.Emit(new KillAwardedEvent(Example.Assets.Ship(ship).Sprite, playerID, destroyerID));
}
