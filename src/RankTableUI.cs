/*
 * Fills a leaderboard table from Steam each time it is enabled. It starts a top-five or
 * near-player download according to CurrentRankMethod, polls the shared entry list every half
 * second until it holds an entry, writes each row, then fades the rows in one after another.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankTableUI : MonoBehaviour {

    private readonly WaitForSeconds _checkDownloadSampleRate = new WaitForSeconds( 0.5f );
    private readonly WaitForSeconds _tableRowDisplayWaitTime = new WaitForSeconds( 0.2f );

    public RankMethod CurrentRankMethod;
    public List<GameObject> RankTableRows;

    public enum RankMethod {
        Near,
        Top
    }

    private void OnEnable() {
        // Without an initialized Steam session no download starts, and the rows keep their current
        // text.
        if( !SteamManager.Initialized ) {
            return;
        }
        _updateLeaderboardUI();
    }

    private IEnumerator _getLeaderboardResult( List<AstervoidLeaderboardEntry> astervoidLeaderboardEntries, string name ) {
        yield return _checkDownloadSampleRate;
        var resultsReady = astervoidLeaderboardEntries.Any();
        if( resultsReady ) {
            _setTableValues( astervoidLeaderboardEntries );
            StartCoroutine( _showRows() );
            yield break;
        }
        // Each empty check starts a new coroutine rather than looping, so polling repeats every
        // 0.5 s until the list has an entry.
        StartCoroutine( _getLeaderboardResult( astervoidLeaderboardEntries, name ) );
    }

    private void _setTableValues( List<AstervoidLeaderboardEntry> leaderboardEntries ) {
        for( var i = 0; i < RankTableRows.Count; i++ ) {
            var rowRank = RankTableRows[i].transform.Find( "Rank" ).GetComponent<Text>();
            var rowName = RankTableRows[i].transform.Find( "Name" ).GetComponent<Text>();
            var rowScore = RankTableRows[i].transform.Find( "Score" ).GetComponent<Text>();
            // Rows past the returned entries get placeholder dashes, so a short list still fills
            // every row.
            if ( leaderboardEntries.Count > i ) {
                rowRank.text = "#" + leaderboardEntries[i].rank;
                // n0 adds group separators and no decimals, so 12345 becomes 12,345 under an
                // English culture.
                rowScore.text = string.Format( "{0:n0}", leaderboardEntries[i].score );
                var personaName = Steamworks.SteamFriends.GetFriendPersonaName( leaderboardEntries[i].steamID );
                rowName.text = personaName;
            } else {
                rowRank.text = "#-";
                rowName.text = "--";
                rowScore.text = "--";
            }
        }
    }

    private IEnumerator _showRows() {
        var index = 0;
        while( index < RankTableRows.Count ) {
            // The wait comes before each row, so row i starts fading at (i + 1) * 0.2 s, and with
            // five rows the last starts at one second.
            yield return _tableRowDisplayWaitTime;
            var _uiTextOpacityTweeners = RankTableRows[index].GetComponentsInChildren<UITextOpacityTweener>();
            foreach( var uiTextOpacityTweener in _uiTextOpacityTweeners ) {
                uiTextOpacityTweener.StartTween();
            }
            index++;
        }
    } 

    private void _updateLeaderboardUI() {
        if( CurrentRankMethod == RankMethod.Top ) {
            SteamLeaderboards.DownloadTop5();
            StartCoroutine( _getLeaderboardResult( SteamLeaderboards.Top5LeaderboardEntries, "top" ) );
        } else if ( CurrentRankMethod == RankMethod.Near ) {
            SteamLeaderboards.Download5NearPlayer();
            StartCoroutine( _getLeaderboardResult( SteamLeaderboards.NearPlayerLeaderboardEntries, "near" ) );
        }
    }

}
