/*
 * Runs survival-mode waves of enemy bots. After a six-second delay it spawns a wave at sampled
 * points inside the arena's padded boundary and starts a loop that polls for the end of the wave
 * every three seconds. Bot-destroyed events count down the bots left in the wave; at zero the wave
 * number rises, and whenever it becomes a multiple of four a break coroutine replaces the running
 * ones and the wave grows by one bot. A player death disables the component, which ends its
 * coroutines and listeners. In any mode other than survival it disables itself at Start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Braridex;
using Braridex.Helpers;

public class BotSpawningSystem : MonoBehaviour
{
	public GameObject ShipPrefab;
	public List<ShipScriptableObject> ShipScriptableObjects;
	public FactionScriptableObject EnemyFactionScriptableObject;
	
	Arena _arena;
	/// <summary>
	/// Starts at 1 so _endOfWave reads false until _spawnWave sets this to the wave size after
	/// spawning.
	/// </summary>
	int _botsRemainingThisWave = 1;
	WaitForSeconds _breakWaitTime = new WaitForSeconds(5.0f);
	WaitForSeconds _checkForEndOfWaveWaitTime = new WaitForSeconds(3.0f);
	int _currentWave = 1;
	/// <summary>
	/// Index handed to each spawned bot, cycling 1 through 9 and wrapping back to 1 after 9.
	/// </summary>
	int _currentBotIndex = 1;
	PlayerHandler _playerHandler;
	WaitForSeconds _pauseBetweenWavesWaitTime = new WaitForSeconds(1.0f);
	int _numBotsToSpawn = 1;
	int _numWavesBeforeBreak = 4;
	WaitForSeconds _spawnBotWaitTime = new WaitForSeconds(0.5f);
	/// <summary>
	/// Passed to Position.GetBestCandidate as its sample count for each spawn.
	/// </summary>
	public int Samples = 10;

	void Start()
	{
		_arena = GetComponentInParent<Arena>();
		_playerHandler = Game.instance.GetComponent<PlayerHandler>();
		if (Game.instance.CurrentGameMode == Game.GameMode.Survival) {
			StartSpawningBots();
		} else {
			enabled = false;
		}
	}

	void OnEnable() {
		Events.instance.AddListener<PlayerDestroyedEvent>(HandleOnPlayerDestroyed);
		Events.instance.AddListener<BotDestroyedEvent>(HandleOnBotDestroyed);
	}

	void OnDisable() {
		Events.instance.RemoveListener<PlayerDestroyedEvent>(HandleOnPlayerDestroyed);
		Events.instance.RemoveListener<BotDestroyedEvent>(HandleOnBotDestroyed);
		StopAllCoroutines();
	}

	public void StartSpawningBots() {
		this.InvokeLater(6.0f, () => {
			StartCoroutine(_spawnWave());
			StartCoroutine(_checkForEndOfWave());
		});
	}

	GameObject GetBestCandidateAndSpawn ()
	{
		Vector2 spawnPoint = Position.GetBestCandidate(Samples, _arena.GetBoundaryWithPadding());
		GameObject bot = SpawnBotAt(spawnPoint);
		return bot;
	}

	IEnumerator _spawnWave()
	{
		// Only waves after the first wait the extra one-second pause; every wave then waits half a
		// second more before spawning.
		if (_currentWave != 1) { yield return _pauseBetweenWavesWaitTime; }
		yield return _spawnBotWaitTime;
		for (int i = 0; i < _numBotsToSpawn; i++) {
			GetBestCandidateAndSpawn();
			if (_currentBotIndex == 9) { _currentBotIndex = 1; } else { _currentBotIndex++; }
		}
		// Set only after every bot of the wave is spawned, overwriting whatever count was left.
		_botsRemainingThisWave = _numBotsToSpawn;
	}

	IEnumerator _checkForEndOfWave()
	{
		yield return _checkForEndOfWaveWaitTime;
		if (_endOfWave()) {
			// Ordinary next waves are started here; HandleOnBotDestroyed starts one only through a
			// break.
			StartCoroutine(_spawnWave());
		}
		// The loop restarts itself, so polling continues until StopAllCoroutines or disabling ends
		// the chain.
		StartCoroutine(_checkForEndOfWave());
	}

	IEnumerator _takeBreak() {
		Events.instance.Emit(new SurvivalBreakTimeEvent(_currentWave));
		yield return _breakWaitTime;
		// The break ended all coroutines, so both the wave and the polling loop have to be
		// restarted here.
		StartCoroutine(_spawnWave());
		StartCoroutine(_checkForEndOfWave());
	}

	GameObject SpawnBotAt(Vector2 spawnPosition) {
		Player player = _playerHandler.Players [0];
		var usedShipScriptableObjects = new List<ShipScriptableObject>();
		usedShipScriptableObjects.Add(player.ShipScriptableObject);
		// Removes the first player's ship type, so bots are drawn at random from the remaining
		// ship types.
		IEnumerable<ShipScriptableObject> unusedShipScriptableObjects = ShipScriptableObjects.Except(usedShipScriptableObjects);
		int randomShipScriptableObjectIndex = Random.Range(0, unusedShipScriptableObjects.Count());

		GameObject ship = Instantiate(ShipPrefab, spawnPosition, Quaternion.identity) as GameObject;
		ShipBehaviour shipBehaviour = ship.GetComponent<ShipBehaviour>();
		shipBehaviour.InitBotShip(EnemyFactionScriptableObject, unusedShipScriptableObjects.ElementAt (randomShipScriptableObjectIndex), _currentBotIndex);

		Events.instance.Emit(new BotSpawnedEvent(ship, _currentBotIndex));
		return ship;
	}

	void HandleOnPlayerDestroyed(PlayerDestroyedEvent e) {
		// Once a player dies, spawning and polling stop for good: OnDisable stops the coroutines
		// and drops the listeners, so a later bot kill starts no break or wave.
		enabled = false;
	}

	void HandleOnBotDestroyed(BotDestroyedEvent e) {
		_botsRemainingThisWave--;
		if (_endOfWave()) {
			// With _numWavesBeforeBreak at 4, clearing the wave that makes _currentWave 4 gives 4
			// % 4 == 0, so a break follows and the wave size goes from 1 to 2.
			_currentWave++;
			Events.instance.Emit(new SurvivalNextWaveEvent(_currentWave));
			if (_upDifficulty()) {
				// Cancels the polling loop so it cannot start a wave during the break.
				StopAllCoroutines();
				StartCoroutine(_takeBreak());
				_numBotsToSpawn++;
			}
		}
	}

	bool _upDifficulty() {
		if ((_currentWave % _numWavesBeforeBreak) == 0) {
			return true;
		} else {
			return false;
		}
	}

	bool _endOfWave() {
		if (_botsRemainingThisWave == 0) {
			return true;
		} else {
			return false;
		}
	}
}
