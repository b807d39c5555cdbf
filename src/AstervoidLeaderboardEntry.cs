using Steamworks;

/// <summary>
/// One downloaded leaderboard row.
/// </summary>
public class AstervoidLeaderboardEntry
{
  public CSteamID steamID;
  public string username;
  public int rank;
  public int score;
}
