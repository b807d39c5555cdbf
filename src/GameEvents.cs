/*
 * Defines the payloads sent through Events. Each class only holds public fields that its
 * constructor fills from its arguments, with no checks or behaviour. List and GameObject arguments
 * are kept as the same references, so a handler that changes a score list changes the sender's
 * list. Vector3 and int values are copies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything sent through Events. The IDs are player IDs; a DestroyerID of -1 means no
/// player is credited.
/// </summary>
public abstract class GameEvent
{
}

/// <summary>
/// Carries no data; handlers can react only to its type.
/// </summary>
public class GameStartEvent : GameEvent
{
}

public class ArenaLoadedEvent : GameEvent
{
}

/// <summary>
/// Sent once the initial spawns are scheduled, before any ship exists.
/// </summary>
public class InitPlayersSpawnedEvent : GameEvent
{
}

public class SurvivalGameFinishedEvent : GameEvent
{
  /// <summary>
  /// The same list instance the sender passed, not a snapshot.
  /// </summary>
  public List<ScoreData> ScoreList;

  public SurvivalGameFinishedEvent(List<ScoreData> scoreList)
  {
    ScoreList = scoreList;
  }
}

public class WinEvent : GameEvent
{
  public List<ScoreData> ScoreList;

  public WinEvent(List<ScoreData> scoreList)
  {
    ScoreList = scoreList;
  }
}

public class EntityDestroyedEvent : GameEvent
{
  public GameObject Entity;
  /// <summary>
  /// A value copy, so it keeps the explosion point even after Entity moves or is destroyed.
  /// </summary>
  public Vector3 ExplodedPosition;

  public EntityDestroyedEvent(GameObject entity, Vector3 explodedPosition)
  {
    Entity = entity;
    ExplodedPosition = explodedPosition;
  }
}

/// <summary>
/// A player ship's kill; Sprite is the destroyed ship's sprite.
/// </summary>
public class KillAwardedEvent : GameEvent
{
  public Sprite Sprite;
  public int PlayerID;
  /// <summary>
  /// Nullable, yet the constructor always stores an int, so events built through it never carry
  /// null.
  /// </summary>
  public int? DestroyerID;

  public KillAwardedEvent(Sprite sprite, int playerID, int destroyerID)
  {
    Sprite = sprite;
    PlayerID = playerID;
    DestroyerID = destroyerID;
  }
}

/// <summary>
/// Same IDs as KillAwardedEvent, without the sprite.
/// </summary>
public class BotKillAwardedEvent : GameEvent
{
  public int PlayerID;
  public int? DestroyerID;

  public BotKillAwardedEvent(int playerID, int destroyerID)
  {
    PlayerID = playerID;
    DestroyerID = destroyerID;
  }
}

/// <summary>
/// Same fields as KillAwardedEvent; only the type tells the two apart for handlers.
/// </summary>
public class BotDestroyedEvent : GameEvent
{
  public Sprite Sprite;
  public int PlayerID;
  public int? DestroyerID;

  public BotDestroyedEvent(Sprite sprite, int playerID, int destroyerID)
  {
    Sprite = sprite;
    PlayerID = playerID;
    DestroyerID = destroyerID;
  }
}

/// <summary>
/// Same shape as BotKillAwardedEvent; handlers distinguish the two by type alone.
/// </summary>
public class PlayerDestroyedEvent : GameEvent
{
  public int PlayerID;
  public int? DestroyerID;

  public PlayerDestroyedEvent(int playerID, int destroyerID)
  {
    PlayerID = playerID;
    DestroyerID = destroyerID;
  }
}

public class BotSpawnedEvent : GameEvent
{
  public GameObject BotGameObject;
  public int BotIndex;

  public BotSpawnedEvent(GameObject botGameObject, int botIndex)
  {
    BotGameObject = botGameObject;
    BotIndex = botIndex;
  }
}

public class PlayerSpawnedEvent : GameEvent
{
  public GameObject PlayerGameObject;
  public int PlayerID;

  /// <summary>
  /// Takes the Player.PlayerIDs enum and stores its int value, so PlayerID compares directly with
  /// the int IDs in the other events.
  /// </summary>
  public PlayerSpawnedEvent(GameObject playerGameObject, Player.PlayerIDs playerID)
  {
    PlayerGameObject = playerGameObject;
    PlayerID = (int)playerID;
  }
}

public class PlayerJoinedEvent : GameEvent
{
  public int PlayerID;

  public PlayerJoinedEvent(int playerID)
  {
    PlayerID = playerID;
  }
}

public class PlayerShowKillsEvent : GameEvent
{
  public int PlayerID;
  public int Score;

  public PlayerShowKillsEvent(int playerID, int score)
  {
    PlayerID = playerID;
    Score = score;
  }
}

public class SuddenDeathEvent : GameEvent
{
  public int ScoreRemaining;

  public SuddenDeathEvent(int scoreRemaining)
  {
    ScoreRemaining = scoreRemaining;
  }
}

public class SurvivalBreakTimeEvent : GameEvent
{
  public int NextWaveNumber;

  public SurvivalBreakTimeEvent(int nextWaveNumber)
  {
    NextWaveNumber = nextWaveNumber;
  }
}

public class SurvivalNextWaveEvent : GameEvent
{
  public int NextWaveNumber;

  public SurvivalNextWaveEvent(int nextWaveNumber)
  {
    NextWaveNumber = nextWaveNumber;
  }
}

public class MeleeKillEvent : GameEvent
{
  public int TotalMeleeKills;
  public int PlayerID;

  /// <summary>
  /// The total comes first and the player ID second, unlike the ID-first constructors above, so
  /// swapped arguments still compile.
  /// </summary>
  public MeleeKillEvent(int totalMeleeKills, int playerID)
  {
    TotalMeleeKills = totalMeleeKills;
    PlayerID = playerID;
  }
}

/// <summary>
/// A reflected laser hit a ship; OwnerID is the player who fired it.
/// </summary>
public class ReflectedProjectileHitEvent : GameEvent
{
  public int OwnerID;

  public ReflectedProjectileHitEvent(int ownerID)
  {
    OwnerID = ownerID;
  }
}

public class DestroyedByMegasplosiveEvent : GameEvent
{
  /// <summary>
  /// A plain int, unlike the nullable DestroyerID fields of the other events.
  /// </summary>
  public int DestroyerID;
  public MegasplosiveSpawner.Origins Origin;

  public DestroyedByMegasplosiveEvent(int destroyerID, MegasplosiveSpawner.Origins origin)
  {
    DestroyerID = destroyerID;
    Origin = origin;
  }
}

/// <summary>
/// PlayerMarkerGameObject is the ship's marker, which carries its SelfDestruct.
/// </summary>
public class PlayerOutsideOfBoundsEvent : GameEvent
{
  public GameObject PlayerMarkerGameObject;

  public PlayerOutsideOfBoundsEvent(GameObject playerMarkerGameObject)
  {
    PlayerMarkerGameObject = playerMarkerGameObject;
  }
}

public class PlayerInsideOfBoundsEvent : GameEvent
{
  /// <summary>
  /// Same shape as PlayerOutsideOfBoundsEvent; a handler can pair the two by comparing marker
  /// references.
  /// </summary>
  public GameObject PlayerMarkerGameObject;

  public PlayerInsideOfBoundsEvent(GameObject playerMarkerGameObject)
  {
    PlayerMarkerGameObject = playerMarkerGameObject;
  }
}
