/*
 * Runs the match-start intro and the survival break overlay on one canvas. On Start, the game mode
 * name is set transparent and is faded and animated in after 1.5 s. After 4 s, a countdown passes
 * through three number elements, each started by the previous one's tween completion, and ends in
 * a FIGHT text that switches input to gameplay and emits GameStartEvent. While enabled, it listens
 * for SurvivalBreakTimeEvent, which reopens the same window and runs a once-per-second coroutine
 * that counts _survivalBreakTimeSeconds down from 5 before fading out and hiding the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Braridex;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CountdownCanvas : MonoBehaviour 
{
    private DeathmatchScoringSystem _deathmatchScoringSystem;
    private Game _game;
    private RewiredInputMapsService _rewiredInputMapsService;

    public Text GameModeTitleText;
    public Text GameModeTitleDescription;
    public List<GameObject> CountdownElements;
    public AudioClip CountdownTimerClip;
    
    public GameObject CountdownWindow;
    public GameObject FightText;
    public AudioClip FightClip;

    public GameObject GameModeTitle;
    public GameObject GameModeDescription;

    public Text SurvivalTitleText;
    public Text SurvivalNextWaveText;

    public AudioClip GameModeSwoopClip;

    public AudioClip DeathmatchClip;
    public AudioClip DeathmatchClip2;
    public AudioClip DeathmatchClip3;
    public AudioClip DeathmatchClip4;

    public AudioClip TeamDeathmatchClip;
    public AudioClip TeamDeathmatchClip2;
    public AudioClip TeamDeathmatchClip3;
    public AudioClip TeamDeathmatchClip4;

    public AudioClip SurvivalClip;
    public AudioClip SurvivalClip2;
    public AudioClip SurvivalClip3;
    public AudioClip SurvivalClip4;

    private WaitForSeconds _survivalBreakTimeUpdaterWaitTime = new WaitForSeconds(1);
    /// <summary>
    /// Seconds left in the current survival break. The coroutine decrements it and sets it back to
    /// 5 only when it reaches zero, so each break starts from 5.
    /// </summary>
    private int _survivalBreakTimeSeconds = 5;

    private void Start()
    {
        _game = Game.instance;
        _setGameModeText();

        _rewiredInputMapsService = FindObjectOfType<RewiredInputMapsService>();

        // Start the countdown UI on game start
        CountdownWindow.SetActive(true);

        _hideGameModeText();
        
        // Timeline from Start: the title appears at 1.5 s and the countdown begins at 4 s, by
        // which time the 2.2 s title animations have finished.
        this.InvokeLater(1.5f, () =>
        {
            _assignGameModeTitleDescription();
            _spruceUpGameModeTitle();
        });

        this.InvokeLater(4f, () =>
        {
            _startCountdown();
        });
    }

    // Gets called after it has been enabled. Events need to setup inside onEnable not Awake.
    private void OnEnable()
    {
        // OnEnable runs before Start, so this reference is already in place when the description
        // is built 1.5 seconds after Start.
        _deathmatchScoringSystem = FindObjectOfType<DeathmatchScoringSystem>();

        Events.instance.AddListener<SurvivalBreakTimeEvent>(HandleOnSurvivalBreakTimeEvent);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<SurvivalBreakTimeEvent>(HandleOnSurvivalBreakTimeEvent);
    }

    private void _hideGameModeText()
    {
        // Both texts get the title's RGB with alpha zero, so the description also takes the
        // title's colour.
        Color transparent = GameModeTitleText.color;
        transparent.a = 0f;

        GameModeTitleText.color = transparent;
        GameModeTitleDescription.color = transparent;
    }

    private void _assignGameModeTitleDescription()
    {
        // The kill-limit text is written first and then replaced in survival mode.
        var limit = _deathmatchScoringSystem.ScoreNeededToWin;
        GameModeTitleDescription.text = "First to " + limit + " kills wins the match!";

        if (_game.CurrentGameMode == Game.GameMode.Survival)
        {
            GameModeTitleDescription.text = "Stay alive as long as possible";
        }
    }

    private void _animateCountdownNum(int currentNum) 
    {    
        // Indexes 0 to 2 are used, so CountdownElements needs at least three entries.
        var text = CountdownElements[currentNum];
        RectTransform rt = text.GetComponent<RectTransform>();

        // set the number to visible, make it to some really big size and play the sound.
        text.SetActive(true);
        AudioHandler.PlayClip(CountdownTimerClip, audioGroup: "Sfx");
        // The size tween runs for 1.4 s, longer than the 1.2 s fade, so the number is still
        // growing when it vanishes.
        ResizeRectTransform(text, 20, 300, 1.4f);

        // tween this countdown number UP
        rt.DOAnchorPosY(-15f, 0.3f).SetEase(Ease.OutBack);

        // fade this number to opacity 0f and move on when the fade is done
        Text textObj = CountdownElements[currentNum].GetComponent<Text>();
        // The fade's completion drives the sequence: element 0 starts 1, 1 starts 2, and 2 calls
        // _showFight, so FIGHT appears about 3.6 s after the countdown starts.
        textObj.DOFade(0f, 1.2f).SetEase(Ease.InQuad).OnComplete(() => 
        {
            if (currentNum < 2)
            {
                _animateCountdownNum(currentNum + 1);
            }
            else
            {
                _showFight();
            }

            text.SetActive(false);
        });
    }

    private void _showFight()
    {
        Text textObj = FightText.GetComponent<Text>();

        AudioHandler.PlayClip(FightClip, audioGroup: "Sfx");
        
        // Set all maps to gameplay since we are starting
        _rewiredInputMapsService.SetAllMapsToGameplay();
        // Input and the start event fire together with the FIGHT text, not when the canvas is
        // hidden 1.2 s later.
        Events.instance.Emit(new GameStartEvent());

        // prep fade and play the text
        textObj.DOFade(0f, 0.01f);
        FightText.SetActive(true);
        textObj.DOFade(1f, 0.15f).SetEase(Ease.InQuad);
        ResizeRectTransform(FightText, 700, 300, 0.25f);

        // punch the fight text a bit so it looks like its hitting for the battle
        RectTransform fightRT = FightText.GetComponent<RectTransform>();
        // Punches 15 units on both axes over 0.6 s with 40 vibrations, elasticity 0.5 and snapping
        // to whole units.
        fightRT.DOPunchAnchorPos(new Vector2(15f, 15f), 0.6f, 40, 0.5f, true);

        FadeGameModeInfo(0f, 0.5f);

        this.InvokeLater(1.2f, () =>
        {
            _hideCountdownCanvas();
        });        
    }

    /// <summary>
    /// This will start the fade and scale animations/events and when it has finished, it will fade in the fight text.
    /// </summary>
    private void _startCountdown() 
    {
        _animateCountdownNum(0);
    }

    private void _hideCountdownCanvas()
    {
        CountdownWindow.SetActive(false);
        FightText.SetActive(false);
    }

    private void ScrambleText()
    {
        string t = this.GameModeTitleDescription.text;
        // Retypes the same text over 1.5 s with rich text allowed and numeral scrambling, so the
        // description appears character by character.
        this.GameModeTitleDescription.DOText(t, 1.5f, true, ScrambleMode.Numerals);
    }

    private void FadeGameModeInfo(float opacity = 1f, float duration = 1f)
    {
        this.GameModeTitleText.DOFade(opacity, duration).SetEase(Ease.InQuad);
        this.GameModeTitleDescription.DOFade(opacity, duration).SetEase(Ease.InQuad);
    }

    private void _fadeSurvivalInfo(float opacity = 1f, float duration = 1f)
    {
        // Activation happens only for exactly 1 and deactivation only for exactly 0; any other
        // opacity tweens without changing the active state.
        if (opacity == 1f)
        {
            SurvivalTitleText.gameObject.SetActive(true);
            SurvivalNextWaveText.gameObject.SetActive(true);
        }

        this.SurvivalTitleText.DOFade(opacity, duration).SetEase(Ease.InQuad);
        // Deactivation waits for the fade-out to finish, so the texts stay visible while they
        // fade.
        this.SurvivalNextWaveText.DOFade(opacity, duration).SetEase(Ease.InQuad).OnComplete(() =>
        {
            if (opacity == 0f)
            {
                SurvivalTitleText.gameObject.SetActive(false);
                SurvivalNextWaveText.gameObject.SetActive(false);
            }
        });
    }

    private void _setGameModeText()
    {
        // Add spaces between words ala "TeamDeathmatch" will become "Team Deathmatch".
        var modeString = _game.CurrentGameMode.ToString();
        // Puts a space before an uppercase letter, or run of capitals, that sits inside a word and
        // precedes a lowercase letter or a capitalised word; \B keeps the first letter unspaced.
        string result = Regex.Replace(modeString, @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1");
        GameModeTitleText.text = result;
    }

    private void _spruceUpGameModeTitle()
    {
        RectTransform gameModeColRT = GameModeTitle.GetComponent<RectTransform>();

        FadeGameModeInfo(1f, 0.3f);
        ScrambleText();
        ResizeRectTransform(GameModeTitle, 250, 400, 2.2f);
        gameModeColRT.DOAnchorPosY(20f, 2f, true).SetEase(Ease.InOutBack);

        AudioHandler.PlayClip(GameModeSwoopClip, audioGroup: "Sfx");
        _playGameModeVoiceover();
    }

    private void _playGameModeVoiceover()
    {
        // Random.value lies between 0 and 1. Classic deathmatch splits it into quarters across
        // four clips, survival into halves across clips 2 and 3, team deathmatch always uses clip
        // 2, and any other mode keeps DeathmatchClip.
        var random = Random.value;
        var clip = DeathmatchClip;
        
        if (_game.IsClassicDM())
        {
            if (random < .25f)
            {   
                clip = DeathmatchClip;
            }
            else if (random > .25f && random < .50f)
            {   
                clip = DeathmatchClip2;
            }
            else if (random > .50f && random < .75f)
            {   
                clip = DeathmatchClip3;
            }
            else
            {   
                clip = DeathmatchClip4;
            }
        }
        else if (_game.IsTeamDM()) 
        {
            clip = TeamDeathmatchClip2;
        }
        else if (_game.IsSurvival())
        {
            if (random > 0f && random < .50f)
            {   
                clip = SurvivalClip2;
            }
            else 
            {   
                clip = SurvivalClip3;
            }
        }

        AudioHandler.PlayClip(clip, 1f, "Voices");
    }

    private void ResizeRectTransform(GameObject go, int width, int height, float duration) 
    {
        RectTransform rectTransform = go.GetComponent<RectTransform>();

        Vector2 targetSize = new Vector2(width, height);
       
        DOTween.To(() => rectTransform.sizeDelta, x => rectTransform.sizeDelta = x, targetSize, duration)
             .SetEase(Ease.InOutQuad);
    }

    /// <summary>
    /// Each call updates the text, waits one second and decrements the counter. Starting from 5,
    /// the text shows 5, 4, 3, 2 and 1; after the fifth wait the counter hits 0, the texts fade
    /// out, and the window hides 1.2 s later.
    /// </summary>
    private IEnumerator _survivalBreakTimeUpdater(int nextWaveNumber) 
    {
        _setSurvivalNextWaveText(nextWaveNumber);

        yield return _survivalBreakTimeUpdaterWaitTime;
        _survivalBreakTimeSeconds--;

        if (_survivalBreakTimeSeconds == 0) 
        {
            _fadeSurvivalInfo(0f, 0.75f);

            this.InvokeLater(1.2f, () =>
            {
                _hideCountdownCanvas();
            });

            _survivalBreakTimeSeconds = 5;
            yield break;
        }

        yield return StartCoroutine(_survivalBreakTimeUpdater(nextWaveNumber));
    }

    private void _setSurvivalNextWaveText(int nextWaveNumber) 
    {
        SurvivalNextWaveText.text = "Wave #" + nextWaveNumber + " starts in " + _survivalBreakTimeSeconds;
    }

    private void HandleOnSurvivalBreakTimeEvent(SurvivalBreakTimeEvent e)
    {
        SurvivalTitleText.text = "Take a breather";
        _setSurvivalNextWaveText(e.NextWaveNumber);

        // The window is reactivated because it was hidden after the FIGHT text.
        CountdownWindow.SetActive(true);
        _fadeSurvivalInfo(1f, 1f);

        StartCoroutine(_survivalBreakTimeUpdater(e.NextWaveNumber));
    }
}
