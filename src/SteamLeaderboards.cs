/*
 * Keeps one Steam leaderboard in static state. OnEnable asks Steam to find or create it, and the
 * find callback stores the handle and sets s_initialized, which UpdateScore, DownloadTop5 and
 * Download5NearPlayer need before they issue their calls. Each request is a Steam async call bound
 * to a CallResult, and a thread-pool timer runs SteamAPI.RunCallbacks every second so those
 * results arrive. The download callbacks refill the public lists with rank, score, Steam ID and
 * persona name.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public class SteamLeaderboards: MonoBehaviour{

	private static string s_leaderboardName = "Survival";
	/// <summary>
	/// Set only by OnLeaderboardFindResult; until then every public request just logs and returns.
	/// </summary>
	private static bool s_initialized = false;
	
	//store the current leaderboard
	private static SteamLeaderboard_t s_currentLeaderboard;
	//store the current leaderboard entries handle (think of this as an array of the leaderboard scores)
	private static SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
	


	/// <summary>
	/// Each download callback clears and refills its list, so the lists stay empty until the first
	/// result arrives.
	/// </summary>
	public static List<AstervoidLeaderboardEntry> Top5LeaderboardEntries = new List<AstervoidLeaderboardEntry>();
	public static List<AstervoidLeaderboardEntry> NearPlayerLeaderboardEntries = new List<AstervoidLeaderboardEntry>();

	/// <summary>
	/// Keep-best means Steam keeps the player's stored score unless the new one ranks better under
	/// the descending sort, that is, unless it is higher.
	/// </summary>
	private const ELeaderboardUploadScoreMethod s_leaderboardMethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
	

	//steam async calls
	private static CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();
	private static CallResult<LeaderboardScoreUploaded_t> m_uploadResult = new CallResult<LeaderboardScoreUploaded_t>();
	private static CallResult<LeaderboardScoresDownloaded_t> m_downloadTop5Result = new CallResult<LeaderboardScoresDownloaded_t>();
	private static CallResult<LeaderboardScoresDownloaded_t> m_downloadNearPlayerResult = new CallResult<LeaderboardScoresDownloaded_t>();

	void OnEnable(){

        if (!SteamManager.Initialized) return;

		// Editor runs use a separate board, and the name must be set before
		// FindOrCreateLeaderboard reads it below.
		if(Application.isEditor )
		{
            s_leaderboardName = "SurvivalTest";
		}

		// load the specific leaderboard you want async,  as this requires a web call
		SteamAPICall_t handle = Steamworks.SteamUserStats.FindOrCreateLeaderboard(
			s_leaderboardName,
			ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending,
			ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);

		//register the CallResult
		m_findResult.Set(handle, OnLeaderboardFindResult);

		// Starts the callback pump; without it, these CallResults fire only when other code calls
		// RunCallbacks.
		InitTimer();
	}

	public static void UpdateScore (int score) {

		if (!s_initialized) {
			print("Can't upload to the leaderboard because isn't loaded yet");
			return;
		}
		
		// No detail ints are sent (null, count 0); the outcome is logged by
		// OnLeaderboardUploadResult.
		SteamAPICall_t handle = Steamworks.SteamUserStats.UploadLeaderboardScore(s_currentLeaderboard, s_leaderboardMethod, score, null, 0);
		m_uploadResult.Set(handle, OnLeaderboardUploadResult);
	}

	static public void DownloadTop5(){
		if (!s_initialized) {
			print("Can't download as the leaderboard isn't loaded yet");
			return;
		}
		
		// Global ranks 1 through 5 inclusive, so at most five entries.
		SteamAPICall_t handle = Steamworks.SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 5);
		m_downloadTop5Result.Set(handle, OnLeaderboardDownloadTop5);
	}

	static public void Download5NearPlayer(){
		if (!s_initialized) {
			print("Can't download as the leaderboard isn't loaded yet");
			return;
		}
		
		// Offsets -2 to 2 around the user's own row, giving up to five entries.
		SteamAPICall_t handle = Steamworks.SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -2, 2);;
		m_downloadNearPlayerResult.Set(handle, OnLeaderboardDownload5NearPlayer);
	}
	
	private static void OnLeaderboardFindResult (LeaderboardFindResult_t pCallback, bool failure) {
		// Saves the board handle that every later upload and download passes to Steam, then opens
		// the s_initialized gate.
		s_currentLeaderboard = pCallback.m_hSteamLeaderboard;
		s_initialized = true;
	}
	
	private static void OnLeaderboardUploadResult (LeaderboardScoreUploaded_t pCallback, bool failure) {

		if (failure) {
			print("STEAM LEADERBOARDS: failure - " + failure);
		}

		// Reports whether Steam accepted the score, the new global rank, and whether the stored
		// score changed; under keep-best a lower score leaves it unchanged.
		print("STEAM LEADERBOARDS: Upload Completed - " + pCallback.m_bSuccess + " NewRank: " + pCallback.m_nGlobalRankNew + " Score " + pCallback.m_nScore + " HasChanged - " + pCallback.m_bScoreChanged);
	}
	
	public static void OnLeaderboardDownloadTop5(LeaderboardScoresDownloaded_t pCallback, bool failure) {

		if (failure) {
			print("STEAM LEADERBOARDS DOWNLOAD Top 5: failure - " + failure);
		}

		print("DownloadLeaderboardEntries(" + pCallback.m_cEntryCount + " results, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 5) - ");

		_processDownloadedLeaderboardEntries(Top5LeaderboardEntries, pCallback);
	}

	public static void OnLeaderboardDownload5NearPlayer(LeaderboardScoresDownloaded_t pCallback, bool failure) {

		if (failure) {
			print("STEAM LEADERBOARDS DOWNLOAD 5 NEAR PLAYER: failure - " + failure);
		}

		print("DownloadLeaderboardEntries(" + pCallback.m_cEntryCount + " results, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -2, 2) - ");

		_processDownloadedLeaderboardEntries(NearPlayerLeaderboardEntries, pCallback);
	}

	private static void _processDownloadedLeaderboardEntries(List<AstervoidLeaderboardEntry> _astervoidLeaderboardEntries, LeaderboardScoresDownloaded_t pCallback){
		
		//copy the handle
		m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
		
		// Clearing first means a result with zero entries leaves the target list empty rather than
		// stale.
		_astervoidLeaderboardEntries.Clear();
		
		//go through every downloaded entry
		for( int index = 0; index < pCallback.m_cEntryCount; index++ ) {
			//declare the data we expect retrieved
			LeaderboardEntry_t entry = new LeaderboardEntry_t();
			int[] scores = new int[3];
			int cDetails = 3;

			//get the downloaded leaderboard using the handle: m_SteamLeaderboardEntries
			SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, index, out entry, scores, cDetails);

			AstervoidLeaderboardEntry steamLeaderboardEntry = new AstervoidLeaderboardEntry();
			steamLeaderboardEntry.steamID = entry.m_steamIDUser;
			// The name is looked up from the Steam ID at processing time.
			steamLeaderboardEntry.username = SteamFriends.GetFriendPersonaName(steamLeaderboardEntry.steamID);
			steamLeaderboardEntry.rank = entry.m_nGlobalRank;
			steamLeaderboardEntry.score = entry.m_nScore;
			
			_astervoidLeaderboardEntries.Add(steamLeaderboardEntry);
		}
	}

	/// <summary>
	/// Static, so every instance shares a single timer, and InitTimer replaces it on each enable.
	/// </summary>
	static System.Threading.Timer timer1;

	static public void InitTimer(){
		// Create the delegate that invokes methods for the timer.
		System.Threading.TimerCallback timerDelegate =	new System.Threading.TimerCallback(timer1_Tick);
	  
		// Create a timer that fires immediately and every 1000 ms. The one it replaces is disposed.
		if (timer1 != null) {
			timer1.Dispose();
		}
		// Ticks run on a thread-pool thread, so RunCallbacks and the CallResult handlers above run
		// off Unity's main thread.
		timer1 = new System.Threading.Timer(timerDelegate, null, 0, 1000);
	}

	// This method is called when the timer executes
	private static void timer1_Tick(System.Object state) {
		
		// Delivers pending results, such as the find, upload and download calls registered above.
		SteamAPI.RunCallbacks();
	}
}
