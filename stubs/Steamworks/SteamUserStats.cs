// Stand-in for Steamworks.NET (Steamworks): SteamUserStats, SteamFriends, SteamUtils over the
// in-memory "Steam" of one local user (a plain stand-in of an outside service, not rebuilt).
// Achievements: set and stored ones are reported by a UserAchievementStored_t callback per name.
// Leaderboards: one entry per user, uploads keep the best (higher) score, ranks are 1-based.
// EngineHost.Resetting forgets achievements and scores; a board's handle stays valid, as on a server.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        class Board
        {
            public readonly Dictionary<ulong, int> Scores = new Dictionary<ulong, int>();

            public List<LeaderboardEntry_t> Ranked() => Scores
                .OrderByDescending(kv => kv.Value)
                .Select((kv, i) => new LeaderboardEntry_t
                {
                    m_steamIDUser = new CSteamID { m_SteamID = kv.Key },
                    m_nGlobalRank = i + 1,
                    m_nScore = kv.Value
                })
                .ToList();
        }

        static readonly HashSet<string> Achieved = new HashSet<string>();
        static readonly List<string> Unstored = new List<string>();
        static readonly List<Board> Boards = new List<Board>();
        static readonly Dictionary<string, int> BoardIndex = new Dictionary<string, int>();
        static readonly List<LeaderboardEntry_t[]> Downloads = new List<LeaderboardEntry_t[]>();

        static SteamUserStats() => EngineHost.Resetting += () =>
        {
            lock (SteamAPI.Gate)
            {
                Achieved.Clear();
                Unstored.Clear();
                foreach (var board in Boards) board.Scores.Clear();
                Downloads.Clear();
            }
        };

        /// <summary>
        /// Always returns true, even for a name never defined, whereas Steam returns false for an
        /// unknown achievement.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            lock (SteamAPI.Gate) pbAchieved = Achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            lock (SteamAPI.Gate)
                if (Achieved.Add(pchName)) Unstored.Add(pchName);
            return true;
        }

        /// <summary>
        /// Only achievement callbacks are posted; Steam also answers a store with a
        /// UserStatsStored_t callback.
        /// </summary>
        public static bool StoreStats()
        {
            lock (SteamAPI.Gate)
            {
                foreach (var name in Unstored)
                    SteamAPI.Post(new UserAchievementStored_t
                    {
                        m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID()),
                        m_rgchAchievementName = name
                    });
                Unstored.Clear();
            }
            return true;
        }

        /// <summary>
        /// The sort method and display type are ignored, so every board ranks descending, whereas
        /// Steam creates the board with the sort given.
        /// </summary>
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName,
            ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            lock (SteamAPI.Gate)
            {
                if (!BoardIndex.TryGetValue(pchLeaderboardName, out var index))
                {
                    index = Boards.Count;
                    Boards.Add(new Board());
                    BoardIndex[pchLeaderboardName] = index;
                }
                return SteamAPI.Complete(new LeaderboardFindResult_t
                {
                    m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)index + 1 }
                });
            }
        }

        /// <summary>
        /// The upload method is ignored, so a lower score is never saved, even with ForceUpdate,
        /// which on Steam replaces the stored score. Score details are also dropped.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard,
            ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails,
            int cScoreDetailsCount)
        {
            lock (SteamAPI.Gate)
            {
                var board = Boards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
                var user = SteamFriends.LocalUser.m_SteamID;
                bool changed = !board.Scores.TryGetValue(user, out var old) || nScore > old;
                if (changed) board.Scores[user] = nScore;
                return SteamAPI.Complete(new LeaderboardScoreUploaded_t
                {
                    m_bSuccess = 1,
                    m_nScore = nScore,
                    m_bScoreChanged = (byte)(changed ? 1 : 0),
                    m_nGlobalRankNew = board.Ranked().First(e => e.m_steamIDUser.m_SteamID == user).m_nGlobalRank
                });
            }
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard,
            ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            lock (SteamAPI.Gate)
            {
                var ranked = Boards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1].Ranked();
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    var own = ranked.FindIndex(e => e.m_steamIDUser.m_SteamID == SteamFriends.LocalUser.m_SteamID);
                    ranked = own < 0 ? new List<LeaderboardEntry_t>() : ranked;
                    nRangeStart += own + 1;
                    nRangeEnd += own + 1;
                }
                var entries = ranked.Where(e => e.m_nGlobalRank >= nRangeStart && e.m_nGlobalRank <= nRangeEnd).ToArray();
                Downloads.Add(entries);
                return SteamAPI.Complete(new LeaderboardScoresDownloaded_t
                {
                    m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)Downloads.Count },
                    m_cEntryCount = entries.Length
                });
            }
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index,
            out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            lock (SteamAPI.Gate)
                pLeaderboardEntry = Downloads[(int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1][index];
            return true;
        }
    }

    public static class SteamFriends
    {
        internal static readonly CSteamID LocalUser = new CSteamID { m_SteamID = 76561190000000001 };
        const string LocalName = "Player";

        public static string GetPersonaName() => LocalName;

        public static string GetFriendPersonaName(CSteamID steamIDFriend) =>
            steamIDFriend.m_SteamID == LocalUser.m_SteamID ? LocalName : "";
    }

    public static class SteamUtils
    {
        /// <summary>
        /// Always 1 here, not the running app's ID.
        /// </summary>
        public static AppId_t GetAppID() => new AppId_t { m_AppId = 1 };
    }
}
