using System;
using System.Collections;
using System.Collections.Generic;
using Braridex;
using Braridex.Helpers;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Handles the spawning of the players ships. At the beginning of the match and after a player dies.
/// </summary>
public class PlayerSpawningSystem : MonoBehaviour 
{
    private PlayerHandler _playerHandler;
    private Arena _arena;
    private bool _gameWon;
        
    /// <summary>
    /// Delay before the first player spawns; InitSpawn grows it for each later player, so it is not
    /// reset between players.
    /// </summary>
    private float _initSpawnDelay = 2.8f;
    public int Samples = 10;
    public float SpawnDelay = 3.0f;
    public AudioClip InitSpawnClip;
    public GameObject ShipPrefab;

    private void Awake() 
    {
        _playerHandler = Game.instance.GetComponent<PlayerHandler>();
        _arena = FindObjectOfType<Arena>();
    }

    private void Start() 
    {
        InitSpawn();
    }

    private void OnEnable() 
    {
        Events.instance.AddListener<PlayerDestroyedEvent>(HandleOnPlayerDestroyed);
        Events.instance.AddListener<WinEvent>(HandleOnWinEvent);           
    }

    private void OnDisable() 
    {
        Events.instance.RemoveListener<PlayerDestroyedEvent>(HandleOnPlayerDestroyed);
        Events.instance.RemoveListener<WinEvent>(HandleOnWinEvent);        
        StopAllCoroutines();
    }

    private void DelaySpawnPlayerAt(Player player, float delay) {
        this.InvokeLater(delay, () => GetBestCandidateAndSpawn(player));
    }

    /// <summary>
    /// Grabs the best available spawn position (with padding) and
    /// spawns the ship in that position.
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    private GameObject GetBestCandidateAndSpawn(Player player) {
        // Samples and the padded arena boundary go to Position.GetBestCandidate, which picks the
        // spawn point.
        Vector2 spawnPosition = Position.GetBestCandidate(Samples, _arena.GetBoundaryWithPadding());
        return SpawnPlayerAt(spawnPosition, player);
    }

    /// <summary>
    /// Start by spawning every player over time. Delay the spawning of each player while also adding more delay for
    /// whoever comes after them. This means the 4th player will have spawned longer than the third,
    /// the third longer than the second, etc.
    /// </summary>
    private void InitSpawn() 
    {
        // StartCoroutine runs InitSpawnNextPlayer up to its first yield right away, so each
        // WaitForSeconds takes the delay before the increment below. Example: players get 2.8 s,
        // then 3.0–3.4 s, and so on.
        foreach (Player player in _playerHandler.Players) 
        {            
            StartCoroutine(InitSpawnNextPlayer(player));
            _initSpawnDelay += UnityEngine.Random.Range(0.2f, 0.6f);
        }

        // This fires as soon as the coroutines are scheduled, before any ship has actually
        // spawned.
        Events.instance.Emit(new InitPlayersSpawnedEvent());
    }

    /// <summary>
    /// Since we need the spawned player to do a nice init sequence, we delay
    /// the spawning and use this coroutine so we can make it do its thing first.
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    private IEnumerator InitSpawnNextPlayer(Player player) 
    {
        yield return new WaitForSeconds(_initSpawnDelay);
        var spawnedPlayer = GetBestCandidateAndSpawn(player);

        AudioHandler.PlayClipAt(InitSpawnClip, spawnedPlayer.transform.position, true, "Sfx", false, 0.4f);
        // The ship starts at 7x scale and shrinks to normal size over 1.5 s as its intro.
        spawnedPlayer.transform.localScale = new Vector3(7, 7, 1);
        spawnedPlayer.transform.DOScale(1, 1.5f).SetEase(Ease.OutQuint);
    }

    private GameObject SpawnPlayerAt(Vector2 spawnPosition, Player player) 
    {
        GameObject spawnedPlayer = Instantiate(ShipPrefab, spawnPosition, Quaternion.identity) as GameObject;
        ShipBehaviour shipBehaviour = spawnedPlayer.GetComponent<ShipBehaviour>();

        shipBehaviour.InitShip((int)player.ID, player.RewiredPlayer, player.FactionScriptableObject, player.ShipScriptableObject, player.IsBot);
        Events.instance.Emit(new PlayerSpawnedEvent(spawnedPlayer, player.ID));

        return spawnedPlayer;
    }

    private void HandleOnPlayerDestroyed(PlayerDestroyedEvent e) 
    {
        // Survival has no respawns; a destroyed player stays out.
        if (Game.instance.CurrentGameMode == Game.GameMode.Survival) {
            return;
        }
        
        // A win stops new respawns, but a respawn already scheduled before the win still happens.
        if (!_gameWon) 
        {
            var player = _playerHandler.Players.Find(p => (int)p.ID == e.PlayerID);
            DelaySpawnPlayerAt(player, SpawnDelay);
        }
    }

    private void HandleOnWinEvent(WinEvent e) 
    {
        _gameWon = true;
    }
}
