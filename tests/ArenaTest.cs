using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the arena tests share: finding ships, pressing buttons, a quiet arena and the game's own
/// ways a ship is destroyed or a kill is awarded.
/// </summary>
public abstract class ArenaTest : GameTest
{
    protected static ShipBehaviour ShipOf(int playerID) =>
        Object.FindObjectsOfType<ShipBehaviour>().FirstOrDefault(s => !s.IsBot && !s.IsDestroyed && s.PlayerID == playerID);

    protected static ShipBehaviour[] Bots() => Object.FindObjectsOfType<ShipBehaviour>().Where(s => s.IsBot && !s.IsDestroyed).ToArray();

    protected static Text TextOf(GameObject parent, string child) => parent.transform.Find(child).GetComponent<Text>();

    protected void Tap(int device, string action)
    {
        Device(device).Press(action);
        Run(0.1f);
        Device(device).Release(action);
    }

    /// <summary>
    /// Starts the arena without asteroids, storms or the warship, so shots reach their target.
    /// </summary>
    protected void StartQuietArena(params string[] args)
    {
        Start(args);
        foreach (var name in new[] { "AsteroidSystem", "AsteroidStormSystem", "WarshipSpawningSystem" }) {
            GameObject.Find(name).SetActive(false);
        }
    }

    /// <summary>
    /// Player 1's ship at the centre, aiming up at player 0's ship 15 units above; both at rest.
    /// </summary>
    protected (ShipBehaviour shooter, ShipBehaviour target) FaceOff()
    {
        var (shooter, target) = (ShipOf(1), ShipOf(0));
        shooter.transform.position = Vector3.zero;
        target.transform.position = new Vector3(0f, 15f, 0f);
        shooter.GetComponent<Rigidbody2D>().velocity = target.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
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
