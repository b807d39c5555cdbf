/*
 * Holds one Steam achievement with its properties; the unlocked flag is read from Steam when
 * constructed, keyed by the enum member's name.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class Achievement {
  public SteamAchievements.AchievementAPINames apiName;
  public List<Property> properties;
  public bool unlocked;

  public Achievement(SteamAchievements.AchievementAPINames apiName, List<Property> properties) {
    this.apiName = apiName;
    this.properties = properties;
    SteamUserStats.GetAchievement(apiName.ToString(), out unlocked);
  }
}
