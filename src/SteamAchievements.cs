/*
 * Turns game events into Steam achievement unlocks. When enabled with Steam running, it builds one
 * counter property per enum name and wraps each in an achievement that holds that single property.
 * It also subscribes to four game events, whose handlers add 1 to the matching properties
 * depending on game mode and player ID. Every frame Update checks all locked achievements, unlocks
 * and stores on Steam any whose properties are all active, then pumps Steam callbacks so the
 * stored notification gets logged. Properties are looked up by the enum name as a string, so the
 * enum, the property names and the Steam achievement names must match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Steamworks;

public class SteamAchievements : MonoBehaviour 
{
	/// <summary>
	/// Each member's ToString() is used both as a property name and as the Steam API name passed to
	/// SetAchievement, so renaming a member changes which Steam achievement it unlocks.
	/// </summary>
	public enum AchievementAPINames
	{
		FIRST_BOT_KILL,
		BOT_KILLS_100,
		EXPLOSIVE_ASTEROID,
		KILL_1_WITH_CRITICAL,
		REFLECT_SHOT,
		MELEE_2_KILLS,
		MELEE_3_KILLS,
		WARSHIP_EXPLOSION_2_KILLS,
		WARSHIP_EXPLOSION_3_KILLS
	}

	/// <summary>
	/// Counters shared by the event handlers, which write them, and by _checkAchievements, which
	/// reads the same Property objects through the achievements.
	/// </summary>
	private List<Property> _properties;
	private List<Achievement> _achievements;
	
	private CGameID _steamAppID;	
	/// <summary>
	/// Holds the registration made in OnEnable that routes UserAchievementStored_t results to
	/// _onAchievementStored.
	/// </summary>
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	private void OnEnable() 
	{
        // Without Steam nothing is registered or built, so _properties and _achievements stay
        // null; Update checks the same flag before using them.
        if (!SteamManager.Initialized) return;

		_steamAppID = new CGameID(SteamUtils.GetAppID());
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(_onAchievementStored);

		Events.instance.AddListener<BotKillAwardedEvent>(HandleOnBotKillAwardedEvent);
		Events.instance.AddListener<DestroyedByMegasplosiveEvent>(HandleOnDestroyedByMegasplosiveEvent);
		Events.instance.AddListener<ReflectedProjectileHitEvent>(HandleOnReflectedProjectileHitEvent);
		Events.instance.AddListener<MeleeKillEvent>(HandleOnMeleeKillEvent);

		// Order matters: _createAchievements looks up entries in _properties, so the properties
		// must exist first.
		_createProperties();
		_createAchievements();
	}

	private void OnDisable()
	{
		Events.instance.RemoveListener<BotKillAwardedEvent>(HandleOnBotKillAwardedEvent);
		Events.instance.RemoveListener<DestroyedByMegasplosiveEvent>(HandleOnDestroyedByMegasplosiveEvent);
		Events.instance.RemoveListener<ReflectedProjectileHitEvent>(HandleOnReflectedProjectileHitEvent);
		Events.instance.RemoveListener<MeleeKillEvent>(HandleOnMeleeKillEvent);
	}

	private void Update()
	{
		if (!SteamManager.Initialized) return;
			
		// Achievements are judged once per frame rather than on each event, so all increments made
		// since the last frame are checked together.
		_checkAchievements();
		SteamAPI.RunCallbacks();
	}

	private void _createProperties()
	{
		List<Property> properties = new List<Property>();

		properties.Add(new Property(
			AchievementAPINames.FIRST_BOT_KILL.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		// Only BOT_KILLS_100 uses the greater-than rule, with 99; the other eight use equals-to
		// with 1.
		properties.Add(new Property(
			AchievementAPINames.BOT_KILLS_100.ToString(),
			Property.ActivationRule.ACTIVE_IF_GREATER_THAN,
			99));

		properties.Add(new Property(
			AchievementAPINames.EXPLOSIVE_ASTEROID.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		properties.Add(new Property(
			AchievementAPINames.KILL_1_WITH_CRITICAL.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		properties.Add(new Property(
			AchievementAPINames.REFLECT_SHOT.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		properties.Add(new Property(
			AchievementAPINames.MELEE_2_KILLS.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		properties.Add(new Property(
			AchievementAPINames.MELEE_3_KILLS.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		properties.Add(new Property(
			AchievementAPINames.WARSHIP_EXPLOSION_2_KILLS.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		properties.Add(new Property(
			AchievementAPINames.WARSHIP_EXPLOSION_3_KILLS.ToString(),
			Property.ActivationRule.ACTIVE_IF_EQUALS_TO,
			1));

		_properties = properties;
	}

	private void _createAchievements()
	{
		List<Achievement> achievements = new List<Achievement>();

		// Each achievement gets a one-element list holding the same Property instance stored in
		// _properties, so increments made through _properties are what _checkAchievements sees; if
		// a name were missing, Find would put null in the list.
		achievements.Add(new Achievement(
            AchievementAPINames.FIRST_BOT_KILL,
			new List<Property> {
				_properties.Find(item => item.name == AchievementAPINames.FIRST_BOT_KILL.ToString())
			}));

        achievements.Add(new Achievement(
            AchievementAPINames.BOT_KILLS_100,
            new List<Property> {
                _properties.Find(item => item.name == AchievementAPINames.BOT_KILLS_100.ToString())
            }));

        achievements.Add(new Achievement(
            AchievementAPINames.EXPLOSIVE_ASTEROID,
            new List<Property> {
                _properties.Find(item => item.name == AchievementAPINames.EXPLOSIVE_ASTEROID.ToString())
            }));

		achievements.Add(new Achievement(
            AchievementAPINames.KILL_1_WITH_CRITICAL,
            new List<Property> {
				_properties.Find(item => item.name == AchievementAPINames.KILL_1_WITH_CRITICAL.ToString())
			}));

        achievements.Add(new Achievement(
            AchievementAPINames.REFLECT_SHOT,
            new List<Property> {
                _properties.Find(item => item.name == AchievementAPINames.REFLECT_SHOT.ToString())
            }));

        achievements.Add(new Achievement(
            AchievementAPINames.MELEE_2_KILLS,
            new List<Property> {
                _properties.Find(item => item.name == AchievementAPINames.MELEE_2_KILLS.ToString())
            }));

        achievements.Add(new Achievement(
            AchievementAPINames.MELEE_3_KILLS,
            new List<Property> {
                _properties.Find(item => item.name == AchievementAPINames.MELEE_3_KILLS.ToString())
            }));

        achievements.Add(new Achievement(
            AchievementAPINames.WARSHIP_EXPLOSION_2_KILLS,
            new List<Property> {
                _properties.Find(item => item.name == AchievementAPINames.WARSHIP_EXPLOSION_2_KILLS.ToString())
            }));

        achievements.Add(new Achievement(
            AchievementAPINames.WARSHIP_EXPLOSION_3_KILLS,
            new List<Property> {
                _properties.Find(item => item.name == AchievementAPINames.WARSHIP_EXPLOSION_3_KILLS.ToString())
            }));

		_achievements = achievements;
	}

	/// <summary>
	/// Walks every locked achievement, counts how many of its properties report active, and unlocks
	/// it when all of them do.
	/// </summary>
	private List<Achievement> _checkAchievements() {
		List<Achievement> achievementsChanged = new List<Achievement>();

		foreach (Achievement achievement in _achievements)
		{
			// Once unlocked, an achievement is skipped, so SetAchievement and StoreStats run for
			// it only once while these objects live.
			if (achievement.unlocked) continue;

			int activeProperties = 0;
			foreach (Property achievementProperty in achievement.properties)
			{
				if (achievementProperty.IsActive())
				{
					activeProperties++;
				}
			}

			// Every property must be active; an achievement with an empty list would pass at once,
			// since 0 equals 0.
			if (activeProperties == achievement.properties.Count)
			{
				achievement.unlocked = true;
				achievementsChanged.Add(achievement);

				// The enum name is the Steam API name; StoreStats sends the change to Steam, and
				// the reply comes back as UserAchievementStored_t through _onAchievementStored.
				SteamUserStats.SetAchievement(achievement.apiName.ToString());
				SteamUserStats.StoreStats();
			}
		}

		// Returns only the achievements unlocked in this pass; Update does not use the result.
		return achievementsChanged;
	}

	private void _resetProperties() 
	{
		foreach (Property property in _properties)
		{
			// The achievements hold these same objects, so a reset here also changes what
			// _checkAchievements reads.
			property.Reset();
		}
	}

	private int _getPropertyValue(string propertyName) 
	{
    	// List.Find returns null for an unknown name, so reading .value would then throw a
    	// NullReferenceException.
    	return _properties.Find(item => item.name == propertyName).value;
	}

	private void _setPropertyValue(string propertyName, int value)
	{
        Property property = _properties.Find(item => item.name == propertyName);

		// Greater-than keeps the larger of the new and stored values, less-than keeps the smaller,
		// and equals-to or any other rule stores the new value as is; for example, BOT_KILLS_100
		// at 40 becomes 41 when given 41 but stays 40 when given 30.
		switch (property.activationRule)
		{
			case Property.ActivationRule.ACTIVE_IF_GREATER_THAN:
				value = (value > property.value) ? value : property.value;
				break;

			case Property.ActivationRule.ACTIVE_IF_LESS_THAN:
				value = (value < property.value) ? value : property.value;
				break;
		}

		property.value = value;
	}

	private void _addPropertyValue(List<Property> properties, int value)
	{
		foreach (Property property in properties)
		{
			// Each property is found again by name, so the list passed in only supplies names; a
			// +1 on FIRST_BOT_KILL at 0 reads 0 and writes 1.
			_setPropertyValue(property.name, _getPropertyValue(property.name) + value);
		}
	}

	private void _onAchievementStored(UserAchievementStored_t pCallback) {
		// Ignores notifications for other app IDs; a max progress of 0 marks a full unlock, and
		// any other value is a progress update.
		if ((ulong)_steamAppID == pCallback.m_nGameID)
		{
			if (pCallback.m_nMaxProgress == 0)
			{
				print("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			} 
			else 
			{
				print("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	private void HandleOnBotKillAwardedEvent(BotKillAwardedEvent e)
	{
		// Bot kills count only in survival, and each kill adds 1 to both FIRST_BOT_KILL and
		// BOT_KILLS_100.
		if (Game.instance.IsSurvival())
		{
			_addPropertyValue(new List<Property>{
				_properties.Find(item => item.name == AchievementAPINames.FIRST_BOT_KILL.ToString()),
                _properties.Find(item => item.name == AchievementAPINames.BOT_KILLS_100.ToString())
			}, 1);
		}
	}

	private void HandleOnDestroyedByMegasplosiveEvent(DestroyedByMegasplosiveEvent e)
	{
		// The same gate applies in every branch: in deathmatch any destruction counts, but in
		// survival only one with DestroyerID 0.
		switch (e.Origin)
		{
			case MegasplosiveSpawner.Origins.ExplosiveAsteroid:
				if (Game.instance.IsDeathmatch())
				{
					_addPropertyValue(new List<Property>{
						_properties.Find(item => item.name == AchievementAPINames.EXPLOSIVE_ASTEROID.ToString())
					}, 1);
				}
				else if (Game.instance.IsSurvival() && e.DestroyerID == 0)
				{
					_addPropertyValue(new List<Property>{
						_properties.Find(item => item.name == AchievementAPINames.EXPLOSIVE_ASTEROID.ToString())
					}, 1);
				}
				break;

			case MegasplosiveSpawner.Origins.Critical:
				if (Game.instance.IsDeathmatch())
				{
					_addPropertyValue(new List<Property>{
                        _properties.Find(item => item.name == AchievementAPINames.KILL_1_WITH_CRITICAL.ToString())
					}, 1);
				}
				else if (Game.instance.IsSurvival() && e.DestroyerID == 0)
				{
					_addPropertyValue(new List<Property>{
                        _properties.Find(item => item.name == AchievementAPINames.KILL_1_WITH_CRITICAL.ToString())
					}, 1);
				}
				break;

			case MegasplosiveSpawner.Origins.Warship:
				// The warship kill counter lives on the scene object found by this name, not in
				// this class; if that object is absent, GetComponent is called on null and throws.
				WarshipSpawningSystem warshipSpawningSystem = GameObject.Find("WarshipSpawningSystem").GetComponent<WarshipSpawningSystem>();;

				if (Game.instance.IsDeathmatch())
				{
					warshipSpawningSystem.WarshipExplosionKills++;

					// Counter 1 adds nothing. At 2 the 2-kill property gets +1, at 3 the 3-kill
					// property, so each stays at 1 even when both kills land before the next check.
					// Counts above 3 add nothing.
					if (warshipSpawningSystem.WarshipExplosionKills == 3)
					{
						_addPropertyValue(new List<Property>{
                            _properties.Find(item => item.name == AchievementAPINames.WARSHIP_EXPLOSION_3_KILLS.ToString())
						}, 1);
					}
					else if (warshipSpawningSystem.WarshipExplosionKills == 2)
					{
						_addPropertyValue(new List<Property>{
                            _properties.Find(item => item.name == AchievementAPINames.WARSHIP_EXPLOSION_2_KILLS.ToString())
						}, 1);
					}
				}
				else if (Game.instance.IsSurvival() && e.DestroyerID == 0)
				{
					// Same counting as the deathmatch branch, limited to DestroyerID 0.
					warshipSpawningSystem.WarshipExplosionKills++;

					if (warshipSpawningSystem.WarshipExplosionKills == 3)
					{
						_addPropertyValue(new List<Property>{
							_properties.Find(item => item.name == AchievementAPINames.WARSHIP_EXPLOSION_3_KILLS.ToString())
						}, 1);
					}
					else if (warshipSpawningSystem.WarshipExplosionKills == 2)
					{
						_addPropertyValue(new List<Property>{
							_properties.Find(item => item.name == AchievementAPINames.WARSHIP_EXPLOSION_2_KILLS.ToString())
						}, 1);
					}
				}
				break;
		}
	}

	private void HandleOnReflectedProjectileHitEvent(ReflectedProjectileHitEvent e)
	{
		// Reflected hits count for anyone in deathmatch, but in survival only when OwnerID is 0.
		if (Game.instance.IsDeathmatch())
		{
			_addPropertyValue(new List<Property>{
				_properties.Find(item => item.name == AchievementAPINames.REFLECT_SHOT.ToString())
			}, 1);
		}
		else if (Game.instance.IsSurvival() && e.OwnerID == 0)
		{
			_addPropertyValue(new List<Property>{
				_properties.Find(item => item.name == AchievementAPINames.REFLECT_SHOT.ToString())
			}, 1);
		}
	}

	private void HandleOnMeleeKillEvent(MeleeKillEvent e)
	{
		if (Game.instance.IsDeathmatch())
		{
			// The event carries a running melee total; only totals of 2 and 3 add anything.
			if (e.TotalMeleeKills == 2)
			{
				_addPropertyValue(new List<Property>{
					_properties.Find(item => item.name == AchievementAPINames.MELEE_2_KILLS.ToString())
				}, 1);
			}
			else if (e.TotalMeleeKills == 3)
			{
				// At 3 both properties get +1, so MELEE_2_KILLS is credited even if a total of 2
				// was never reported.
				_addPropertyValue(new List<Property>{
					_properties.Find(item => item.name == AchievementAPINames.MELEE_2_KILLS.ToString()),
					_properties.Find(item => item.name == AchievementAPINames.MELEE_3_KILLS.ToString())
				}, 1);
			}
		}
		else if (Game.instance.IsSurvival() && e.PlayerID == 0)
		{
			// The survival branch uses the same totals but counts only PlayerID 0.
			if (e.TotalMeleeKills == 2)
			{
				_addPropertyValue(new List<Property>{
					_properties.Find(item => item.name == AchievementAPINames.MELEE_2_KILLS.ToString())
				}, 1);
			}
			else if (e.TotalMeleeKills == 3)
			{
				_addPropertyValue(new List<Property>{
					_properties.Find(item => item.name == AchievementAPINames.MELEE_2_KILLS.ToString()),
					_properties.Find(item => item.name == AchievementAPINames.MELEE_3_KILLS.ToString())
				}, 1);
			}
		}
	}
}
