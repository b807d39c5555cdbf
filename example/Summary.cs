/*
 * Writes a plain-text report of the running game to a TextWriter: time and mode, per-player
 * scores, XP and unlocks, high score, unlocked achievements, the Survival leaderboard's top ten,
 * saved settings and mixer levels. Await makes Steam's asynchronous calls blocking. Leaderboard is
 * a lazy iterator, so its Steam calls run only when Join enumerates it inside Print.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Steamworks;
using UnityEngine;

namespace Example
{
    public static class Summary
    {
        static readonly string[] BoolSettings = { "ShowControlsOn", "CameraEffectsOn", "CloudParticlesOn", "MusicOn", "SfxOn" };
        static readonly string[] VolumeSettings = { "InitMusicVolume", "InitSfxVolume" };
        static readonly string[] MixerFloats = { "MusicVolume", "SfxVolume", "ExplosionsVolume", "VoicesVolume" };

        public static void Print(System.IO.TextWriter w)
        {
            var game = Game.instance;
            w.WriteLine("summary at " + F(Time.unscaledTime) + " s, mode " + game.CurrentGameMode);
            Scores(w, game);

            var progress = game.GetComponent<ProgressHandler>();
            var storedXP = ZPlayerPrefs.HasKey("XP") ? ZPlayerPrefs.GetInt("XP").ToString() : "none";
            // Run figures from the ProgressHandler on the Game object are added only once
            // EventLog.GameFinished is set; stored XP reads "none" when the key is absent.
            w.WriteLine("  xp: stored " + storedXP + (EventLog.GameFinished ? ", this run " + progress.OldXP + " -> " + progress.NewXP
                + ", unlocks: " + Join(progress.UnlocksEarned.Select(u => u.Key + " (" + u.Value + ")")) : ""));
            w.WriteLine("  high score: " + ZPlayerPrefs.GetInt("HighScore", 0, true));
            // Every AchievementAPINames name is queried, and a name is kept only when the query
            // succeeds and reports it achieved.
            w.WriteLine("  achievements unlocked: " + Join(Enum.GetNames<SteamAchievements.AchievementAPINames>()
                .Where(name => SteamUserStats.GetAchievement(name, out bool got) && got)));
            w.WriteLine("  leaderboard: " + Join(Leaderboard()));
            // -1 is the default passed in, so it marks a setting that was never saved.
            w.WriteLine("  saved settings: " + string.Join(", ", BoolSettings.Select(k => k + "=" + PlayerPrefs.GetInt(k, -1))
                .Concat(VolumeSettings.Select(k => k + "=" + F(PlayerPrefs.GetFloat(k, -1))))));
            // A parameter the mixer does not expose makes GetFloat return false, which prints
            // "unset".
            w.WriteLine("  mixer dB: " + string.Join(", ", MixerFloats.Select(k => k + "=" + (Assets.Mixer.GetFloat(k, out float v) ? F(v) : "unset"))));
        }

        static void Scores(System.IO.TextWriter w, Game game)
        {
            // The scoring system searched for follows the mode; if none is in the scene the list
            // is null and only the "none" line is written.
            List<ScoreData> scores = game.IsSurvival()
                ? UnityEngine.Object.FindObjectOfType<SurvivalScoringSystem>()?.ScoreList
                : UnityEngine.Object.FindObjectOfType<DeathmatchScoringSystem>()?.ScoreList;
            if (scores == null)
            {
                w.WriteLine("  scores: none (no arena)");
                return;
            }
            foreach (var s in scores)
                w.WriteLine("  score: player " + s.PlayerID + " kills " + s.Kills + " hazards " + s.Hazards + " score " + s.Score);
            if (game.IsTeamDM())
                w.WriteLine("  team scores: " + Join(UnityEngine.Object.FindObjectOfType<DeathmatchScoringSystem>().TeamScores.Select(t => t.Key + " " + t.Value)));
            // The total is read from the on-screen text, so it prints only in Survival and only
            // once that text is non-empty.
            var total = UnityEngine.Object.FindObjectOfType<SurvivalScoreCanvas>()?.TotalText?.text;
            if (game.IsSurvival() && !string.IsNullOrEmpty(total)) w.WriteLine("  survival total: " + total);
        }

        static IEnumerable<string> Leaderboard()
        {
            var board = Await<LeaderboardFindResult_t>(SteamUserStats.FindOrCreateLeaderboard("Survival",
                ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
            var download = Await<LeaderboardScoresDownloaded_t>(SteamUserStats.DownloadLeaderboardEntries(board.m_hSteamLeaderboard,
                ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10));
            // Fewer than ten lines appear when the board has fewer entries within ranks 1 to 10.
            for (int i = 0; i < download.m_cEntryCount; i++)
            {
                SteamUserStats.GetDownloadedLeaderboardEntry(download.m_hSteamLeaderboardEntries, i, out var e, null, 0);
                yield return "#" + e.m_nGlobalRank + " " + SteamFriends.GetFriendPersonaName(e.m_steamIDUser) + " " + e.m_nScore;
            }
        }

        /// <summary>
        /// Registers a handler for the call, pumps Steam callbacks once and waits up to 5000 ms.
        /// The failure flag is not checked, and if the handler has not run by then, default(T) is
        /// returned.
        /// </summary>
        static T Await<T>(SteamAPICall_t call)
        {
            T result = default;
            var done = new ManualResetEventSlim();
            new CallResult<T>().Set(call, (r, failure) =>
            {
                result = r;
                done.Set();
            });
            SteamAPI.RunCallbacks();
            done.Wait(5000);
            return result;
        }

        static string Join(IEnumerable<string> items)
        {
            var list = items.ToList();
            return list.Count == 0 ? "none" : string.Join(", ", list);
        }

        /// <summary>
        /// Uses invariant culture and at most two decimals: 12.345f gives "12.35" and 3f gives "3".
        /// </summary>
        static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
