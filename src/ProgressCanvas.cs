/*
 * Shows the XP gained at the end of a survival or won game. Either end event stores the score list
 * and asks ProgressHandler for the old total, the next unlock and the unlocks earned, and the
 * progress window opens one second later. A coroutine waits six seconds, then tweens the shared
 * _currentIteratingXP up to each earned unlock and then to the new total, and
 * _handleIteratingXPChange redraws the bar and label on each tween step. Eight seconds after the
 * event, menu input is bound and a confirm or escape press opens the replay modal.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class ProgressCanvas : MonoBehaviour {

    /// <summary>
    /// Written by the tween setters and read by _handleIteratingXPChange. It carries over between
    /// tweens, so each segment starts where the last one ended.
    /// </summary>
    private float _currentIteratingXP;
    private int _endingXP;
    private bool _gameReadyToRestart;
    private int _nextLevelXP;
    /// <summary>
    /// Cached in Start; the bar width is set through it on every XP tween step.
    /// </summary>
    private RectTransform _progressBarRectTransform;
    private ProgressHandler _progressHandler;
    private List<ScoreData> _scoreList;
    private int _xpRequiredForNextLevel;
    private int _xpRequiredForPreviousLevel;
    private readonly WaitForSeconds _progressBarAnimationsWaitTime = new WaitForSeconds( 6.0f );
    private readonly int _progressDelay = 1;
    private readonly WaitForSeconds _showUnlockWaitTime = new WaitForSeconds( 1.5f );
    /// <summary>
    /// Maps an unlock name to the XP it needs. FindUnlocksEarned fills it and
    /// _progressBarAnimations walks it in order.
    /// </summary>
    private Dictionary<string, int> _unlocksToShow = new Dictionary<string, int>();

    public GameObject BackText;
    public Button PlayAgainButton;
    public GameObject ProgressBarAndXP;
    public GameObject ProgressBar;
    public GameObject ProgressWindow;
    public GameObject ProgressModal;
    public GameObject UnlockModalBody;
    public GameObject UnlockModalOverlay;
    public Text UnlockNameLabelText;
    public Text XPLabelText;
    public Text XPToNextLevelLabelText;


    private void Start() {
        _progressBarRectTransform = ProgressBar.GetComponent<RectTransform>();
    }

    private void OnEnable() {
        Events.instance.AddListener<SurvivalGameFinishedEvent>( HandleOnSurvivalGameFinishedEvent );
        Events.instance.AddListener<WinEvent>( HandleOnWinEvent );
    }

    private void OnDisable() {
        Events.instance.RemoveListener<SurvivalGameFinishedEvent>( HandleOnSurvivalGameFinishedEvent );
        Events.instance.RemoveListener<WinEvent>( HandleOnWinEvent );
    }

    private void Update() {
        _pollForGameEndInput();
    }

    private void _bindInputs() {
        var rewiredInputMapsService = FindObjectOfType( typeof( RewiredInputMapsService ) ) as RewiredInputMapsService;
        // Until this call sets _gameReadyToRestart, Update ignores all input.
        rewiredInputMapsService.SetAllMapsToMenu();
        _gameReadyToRestart = true;
        BackText.SetActive( true );
    }

    private void _pollForGameEndInput() {
        if( !_gameReadyToRestart ) {
            return;
        }
        foreach( var player in ReInput.players.Players ) {
            // && binds tighter than ||, so the left mouse click counts only for player 0, while
            // the three buttons count for every player.
            var input = player.GetButtonDown( "Escape" ) || player.GetButtonDown( "Accept" ) || player.GetButtonDown( "Fire" ) || player.id == 0 && Input.GetMouseButtonDown( 0 );
            if( input ) {
                ProgressModal.SetActive( true );
                PlayAgainButton.Select();
            }
        }
    }

    private void _showProgress() {
        ProgressWindow.SetActive( true );
    }

    private void _updateUnlockTextBoxes( KeyValuePair<string, int> currentUnlock ) {
        UnlockNameLabelText.text = currentUnlock.Key;
        XPToNextLevelLabelText.DOText( string.Format( "{0}", currentUnlock.Value ), 0.1f, false, ScrambleMode.Numerals );
    }

    private bool WriteCurrentProgress() {
        // Tweens start from the previous total, so the bar animates only this run's gain, and the
        // next unlock is the one above it.
        _currentIteratingXP = _progressHandler.OldXP;
        var nextUnlockEarned =
            _progressHandler.FindNextUnlock( ( int ) _currentIteratingXP );
        // When the next unlock's value is 987654321, its key text replaces the count, the XP label
        // is left unset, and false makes the caller skip the animation.
        if( nextUnlockEarned.Value == 987654321 ) {
            XPToNextLevelLabelText.text = nextUnlockEarned.Key;
            return false;
        }
        XPLabelText.text = string.Format( "{0}", _progressHandler.OldXP );
        _updateUnlockTextBoxes( nextUnlockEarned );

        return true;
    }

    private IEnumerator _progressBarAnimations() {
        // The bar fades in at six seconds, after the window opens at one second and before input
        // binds at eight.
        yield return _progressBarAnimationsWaitTime;
        ProgressBarAndXP.GetComponent<CanvasGroup>().DOFade( 1, 0.02f ).SetEase( Ease.OutQuart );
        foreach( var currentUnlock in _unlocksToShow ) {
            // Level bounds come from the XP reached so far, before tweening towards this unlock.
            _xpRequiredForPreviousLevel = _progressHandler.FindPreviousLevelXPRequired( ( int ) _currentIteratingXP );
            _xpRequiredForNextLevel = _progressHandler.FindNextUnlock( ( int ) _currentIteratingXP ).Value;
            _updateUnlockTextBoxes( currentUnlock );
            _endingXP = currentUnlock.Value;
            var setter = new DOSetter<float>( x => _currentIteratingXP = x );
            var startingXP = _currentIteratingXP;
            var tween = DOTween.To( setter, startingXP, _endingXP, 2.0f ).OnUpdate( _handleIteratingXPChange ).SetEase(
                Ease.OutQuart );
            // Waiting here makes each unlock's fill finish before its modal shows and the next
            // unlock begins.
            yield return tween.WaitForCompletion();

            yield return StartCoroutine( _showUnlock() );
        }
        // After all unlocks, a last tween runs from wherever the loop stopped up to the new total.
        // It is not awaited, so the coroutine ends as soon as it starts.
        _endingXP = _progressHandler.NewXP;
        _xpRequiredForPreviousLevel = _progressHandler.FindPreviousLevelXPRequired( _endingXP );
        _xpRequiredForNextLevel = _progressHandler.FindNextUnlock( _endingXP ).Value;
        XPToNextLevelLabelText.DOText( string.Format( "{0}", _endingXP ), 0.1f, false, ScrambleMode.Numerals );
        var _setter = new DOSetter<float>( x => _currentIteratingXP = x );
        var _startingXP = _currentIteratingXP;
        DOTween.To( _setter, _startingXP, _endingXP, 2.0f ).OnUpdate( _handleIteratingXPChange ).SetEase( Ease.InOutQuart );
    }

    private void _handleIteratingXPChange() {
        var roundXP = Mathf.CeilToInt( _currentIteratingXP );
        // Percent through the current level: with previous 100, next 300 and a tween value of
        // 199.2, the ceiling 200 gives (200 - 100) / 200 * 100 = 50. Casting the numerator to
        // float keeps the division from truncating.
        var value = ( float ) ( roundXP - _xpRequiredForPreviousLevel ) / ( _xpRequiredForNextLevel - _xpRequiredForPreviousLevel ) * 100;
        // Four units of width per percent, so a full level is 400 wide at a fixed height of 4, and
        // 50 percent gives 200.
        _progressBarRectTransform.sizeDelta = new Vector2( value * 4, 4 );
        XPLabelText.text = string.Format( "{0}", roundXP );
    }

    private IEnumerator _showUnlock() {
        var rectTransform = UnlockModalBody.GetComponent<RectTransform>();
        var image = UnlockModalOverlay.GetComponent<Image>();
        // The body starts 400 above and the overlay at zero alpha, so each unlock replays the same
        // slide-in.
        rectTransform.localPosition = new Vector3( rectTransform.localPosition.x, 400 );
        image.DOFade( 0.0f, 0.01f );
        UnlockModalOverlay.SetActive( true );
        image.DOFade( 0.87f, 0.2f );
        rectTransform.DOAnchorPosY( 0, 0.28f ).SetEase( Ease.OutBack ).OnComplete(
            () =>
            {
                // Once the slide-in ends, the body holds for 1.35 s and drops to -400, then the
                // overlay fades and is deactivated.
                var sequence = DOTween.Sequence()
                    .PrependInterval( 1.35f )
                    .Append( rectTransform.DOAnchorPosY( -400, 0.52f ).SetEase( Ease.InBack ) )
                    .Append( image.DOFade( 0, 0.6f ) )
                    .OnComplete( () => UnlockModalOverlay.SetActive( false ) ) ;
                ;
            } );
        // This wait, not the tween sequence, sets how long each unlock holds the loop; the sequence
        // hides the overlay once its fade is done.
        yield return _showUnlockWaitTime;
    }

    private void _determineProgress() {
        _progressHandler = Game.instance.GetComponent<ProgressHandler>();
        // Must run before the animations start, because it sets the starting _currentIteratingXP
        // and the XP label.
        var scoreHigherThanLastRun = WriteCurrentProgress();
        // The new XP is worked out and saved even when every unlock is already acquired.
        _unlocksToShow = _progressHandler.FindUnlocksEarned( _scoreList );
        if( scoreHigherThanLastRun ) {
            StartCoroutine( _progressBarAnimations() );
        }
    }

    private void _doProgress() {
        _determineProgress();
        // Invoke finds the method by its name string, so renaming _showProgress or _bindInputs
        // means changing these strings too.
        Invoke( "_showProgress", _progressDelay );
    }

    private void HandleOnSurvivalGameFinishedEvent( SurvivalGameFinishedEvent e ) {
        _scoreList = e.ScoreList;
        _doProgress();
        // Input binds eight seconds after the event, two seconds after the bar animation starts.
        Invoke( "_bindInputs", 8.0f );
    }

    private void HandleOnWinEvent( WinEvent e ) {
        _scoreList = e.ScoreList;
        _doProgress();
        Invoke( "_bindInputs", 8.0f );
    }
}
