// Stand-in for Steamworks.NET (Steamworks): handle structs, callback and call-result structs (the
// fields the game reads), the leaderboard enums, Callback<T> and CallResult<T>. The in-memory
// "Steam" behind them is a plain stand-in of an outside service (not rebuilt).
namespace Steamworks
{
    public struct SteamAPICall_t { public ulong m_SteamAPICall; }

    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }

    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }

    public struct AppId_t { public uint m_AppId; }

    public struct CSteamID { public ulong m_SteamID; }

    public struct CGameID
    {
        ulong m_GameID;

        public CGameID(AppId_t nAppID) => m_GameID = nAppID.m_AppId;

        public static explicit operator ulong(CGameID that) => that.m_GameID;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodDescending }

    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric }

    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser }

    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamAPI.Register(typeof(T), func, value => func((T)value));
            return new Callback<T>();
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        ulong _call;

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func)
        {
            _call = hAPICall.m_SteamAPICall;
            SteamAPI.Listen(hAPICall, value =>
            {
                // bIOFailure is always false in this stub, whereas Steamworks.NET passes true when
                // the call failed at the I/O level.
                if (_call == hAPICall.m_SteamAPICall) func((T)value, false);
            });
        }
    }
}
