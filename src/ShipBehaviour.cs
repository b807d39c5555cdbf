/*
 * Holds the state and setup of one ship. Its public flags (bot, critical, invulnerable, destroyed,
 * in melee and others) are read by the body and other behaviours. InitShip or InitBotShip sets
 * player ID, input, faction and ship type and moves the whole hierarchy onto a per-ID layer. In
 * deathmatch it shows the player's score on its kills label and, after kill-award events, asks the
 * deathmatch scoring system whether this ship leads, to switch the lead-player particle effects.
 * Megasplosion particle hits are routed to shockwave or fire handling only when the ship is
 * critical or not invulnerable. The ship is a camera target from Start until it is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using Braridex;

public class ShipBehaviour : EntityBase
{
	public string LayerName;
	public bool IsBot = false;
	public bool IsBoosting = false;
	public bool IsCritical = false;
	public bool IsDestroyed = false;
	public bool IsFullyCharged = false;
	public bool IsInMelee = false;
	public bool IsMissileCharging = false;
	/// <summary>
	/// Starts true, so ShipBodyBehaviour.ApplyDamage ignores all damage until something clears it.
	/// </summary>
	public bool IsInvulnerable = true;
	public bool KillAwardedForThisShip = false;
	public FactionScriptableObject FactionScriptableObject;
	/// <summary>
	/// Stays -1 until InitShip or InitBotShip sets it.
	/// </summary>
	public int PlayerID = -1;
	public Rewired.Player PlayerInput;
	public ShipScriptableObject ShipScriptableObject;

	GameObject _botBehaviourGameObject;
	CriticalBehaviour _criticalBehaviour;
	bool _isLeader;
	LeadPlayerBehaviour _leadPlayerBehaviour;
	Rigidbody2D _rigidbody;
	ShipBodyBehaviour _shipBodyBehaviour;
	ShipSpriteBehaviour _shipSpriteBehaviour;
	ShieldBehaviour _shieldBehaviour;
	List<KillsUIBehaviour> _allKillsUIBehaviours = new List<KillsUIBehaviour>();
	DeathmatchScoringSystem _deathmatchScoringSystem;

	void OnEnable() {
		// Critical state is cleared on every enable, including when a recycled ship is enabled
		// again.
		IsCritical = false;
		Events.instance.AddListener<KillAwardedEvent>(HandleOnKillAwarded);
	}

	void Awake ()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		// Takes the first ShieldBehaviour found under the ship.
		_shieldBehaviour = GetComponentsInChildren<ShieldBehaviour>()[0];
		_shipSpriteBehaviour = GetComponentInChildren<ShipSpriteBehaviour>();
		_shipBodyBehaviour = GetComponentsInChildren<ShipBodyBehaviour>()[0];
		_deathmatchScoringSystem = FindObjectOfType<DeathmatchScoringSystem>() as DeathmatchScoringSystem;
		_leadPlayerBehaviour = GetComponent<LeadPlayerBehaviour>();
		// A child named "Bot Behaviour" must exist; SetBot deactivates it on human ships.
		_botBehaviourGameObject = transform.FindChild("Bot Behaviour").gameObject;
	}

	void Start()
	{
		ProCamera2D.Instance.AddCameraTarget(transform);
		_criticalBehaviour = GetComponent<CriticalBehaviour>();
	}

	void Update() {
		// In survival mode the Select button shows nothing.
		if (Game.instance.IsSurvival()) { return; }
		if (PlayerInput != null && PlayerInput.GetButtonUp("Select")) {
			_allKillsUIBehaviours.Clear();
			// The label list is rebuilt on every release, so it picks up whatever kill labels
			// exist at that moment.
			_allKillsUIBehaviours = FindObjectsOfType<KillsUIBehaviour>().ToList();
			foreach (KillsUIBehaviour killsUIBehaviour in _allKillsUIBehaviours) {
				killsUIBehaviour.ShowUIText();
			}
		}
	}

	void OnDisable() {
		try {
			if (ProCamera2D.Instance != null) {
				ProCamera2D.Instance.RemoveCameraTarget(transform, 0.5f);
			}
		} catch {
			// The listener below is removed even when the camera target cannot be.
		}
		Events.instance.RemoveListener<KillAwardedEvent>(HandleOnKillAwarded);
	}

	public void InitShip(int playerID, Rewired.Player playerInput, FactionScriptableObject factionScriptableObject, ShipScriptableObject shipScriptableObject, bool isBot)
	{
		LayerName = "Player";
		SetPlayerID(playerID);
		SetInput (playerInput);
		SetShipConfig(factionScriptableObject, shipScriptableObject);
		SetBot(isBot);
		_shieldBehaviour.ShieldOriginalColor = factionScriptableObject.Color;
		_shieldBehaviour.SetShieldColor(factionScriptableObject.Color);
		// Layer name is LayerName followed by the ID, e.g. "Player" with ID 2 gives "Player2".
		transform.SetLayersRecursively(LayerName + PlayerID);
		if (Game.instance.IsDeathmatch()) {
			// Initialize score
			IEnumerable<ScoreData> scoreDataForThisPlayer = FindObjectOfType<DeathmatchScoringSystem>().ScoreList.Where(scoreListItem => scoreListItem.PlayerID == this.PlayerID);
			// Single() needs exactly one score entry for this ID; zero or several entries throw.
			GetComponentInChildren<KillsUIBehaviour>().KillsUIText.text = scoreDataForThisPlayer.Single().Score.ToString();

			// Handle leader
			this.InvokeLater(0.1f, () => {
				DetermineLeaderEffects();
				if (_isLeader) {
					_leadPlayerBehaviour.SetBurstAlreadyPlayed(true);
				} else {
					_leadPlayerBehaviour.SetBurstAlreadyPlayed(false);
				}
			});
		}
	}

	public void InitBotShip(FactionScriptableObject factionScriptableObject, ShipScriptableObject shipScriptableObject, int currentBotIndex)
	{
		LayerName = "Bot";
		// Every bot gets player ID 1, so all bots share the "Bot1" layer and report ID 1 in their
		// events.
		SetPlayerID(1);
		transform.SetLayersRecursively(LayerName + PlayerID);
		SetShipConfig(factionScriptableObject, shipScriptableObject);
		SetBot(true);
		_shieldBehaviour.ShieldOriginalColor = factionScriptableObject.Color;
		_shieldBehaviour.SetShieldColor(factionScriptableObject.Color);
	}

	public void AddForce(Vector3 direction, int force)
	{
		// The direction is normalized, so the impulse equals force whatever the direction's
		// length.
		_rigidbody.AddForce(direction.normalized * force, ForceMode2D.Impulse);
	}

	public void EnterCriticalMode()
	{
		transform.SetLayersRecursively(LayerName + PlayerID);
		_shieldBehaviour.StopShieldRecharge();
		IsInvulnerable = true;
		IsCritical = true;
		_criticalBehaviour.enabled = true;
		_shipSpriteBehaviour.SetMaterialSpriteOutline();
	}

	void SetBot(bool isBot)
	{
		IsBot = isBot;
		if (!IsBot)
		{
			_botBehaviourGameObject.SetActive(false);
		}
	}

	void SetInput(Rewired.Player playerInput)
	{
		PlayerInput = playerInput;
	}

	void SetPlayerID(int playerID)
	{
		PlayerID = playerID;
	}

	void SetShipConfig(FactionScriptableObject factionScriptableObject, ShipScriptableObject shipScriptableObject)
	{
		FactionScriptableObject = factionScriptableObject;
		ShipScriptableObject = shipScriptableObject;
	}

	void OnParticleCollision(GameObject other)
	{
		// EnterCriticalMode sets IsInvulnerable, so this first branch is what lets critical ships
		// still be hit by megasplosions.
		if (IsCritical) {
			_applyMegasplosionAffectors(other);
		} else if (!IsInvulnerable) {
			_applyMegasplosionAffectors(other);
		}
	}

	void _applyMegasplosionAffectors(GameObject other) {
		// Hits are matched by GameObject name; particles named anything other than "Shockwave" or
		// "Fire" have no effect.
		if (other.name == "Shockwave") {
			ReceiveShockwave(other);
		} else if (other.name == "Fire") {
			// The Megasplosive must sit on the fire's parent; its LastHitPlayerID is credited with
			// the kill.
			Megasplosive megasplosive = other.transform.parent.gameObject.GetComponent<Megasplosive>();
			_shipBodyBehaviour.LastHitPlayerID = megasplosive.LastHitPlayerID;
			_shipBodyBehaviour.KilledByMegasplosion();
			Events.instance.Emit(new DestroyedByMegasplosiveEvent(megasplosive.LastHitPlayerID, megasplosive.Origin));
			if (IsCritical) {
				_criticalBehaviour.CancelCritical();
			}
		}
	}

	public bool IsLeader() {
		// Team deathmatch compares faction names; other modes compare player IDs, and a null name
		// or -1 ID means nobody leads.
		if (Game.instance.CurrentGameMode == Game.GameMode.TeamDeathmatch) {
			string leadingFactionName = _deathmatchScoringSystem.GetLeadingFactionName();
			if (leadingFactionName == null) { return false; }
			return leadingFactionName == this.FactionScriptableObject.Name;
		} else {
			int leadersPlayerID = _deathmatchScoringSystem.GetLeadersPlayerID();
			if (leadersPlayerID == -1) { return false; }
			return leadersPlayerID == this.PlayerID;
		}
	}

	void DetermineLeaderEffects() {
		_isLeader = IsLeader();
		if (_isLeader) {
			_leadPlayerBehaviour.EnableAllRandomParticleColors();
		} else {
			_leadPlayerBehaviour.DisableAllRandomParticleColors();
			_leadPlayerBehaviour.SetBurstAlreadyPlayed(false);
		}
	}

	void HandleOnKillAwarded(KillAwardedEvent e)
	{
		// Survival mode skips the leader effects entirely.
		if (Game.instance.CurrentGameMode == Game.GameMode.Survival) { return; }
		DetermineLeaderEffects();
		if (_isLeader) {
			_leadPlayerBehaviour.PlayParticleBurst();
		}
	}
}
