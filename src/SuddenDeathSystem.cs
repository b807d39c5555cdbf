/*
 * Plays sudden-death voice cues in deathmatch games. With two kills left it also switches to tense
 * music, and each cue plays at most once for this component's lifetime.
 */
using UnityEngine;

public class SuddenDeathSystem : MonoBehaviour
{
    public AudioClip OneKillLeftClip;
    public AudioClip TwoKillsLeftClip;
    public MusicSystem MusicSystem;

    /// <summary>
    /// Never reset, so repeated events with the same remaining score do not replay a clip.
    /// </summary>
    private bool _oneKillLeftPlayed;
    private bool _twoKillsLeftPlayed;
    

    private void OnEnable()
    {
        if (Game.instance.IsDeathmatch())
        {
            Events.instance.AddListener<SuddenDeathEvent>(HandleOnSuddenDeathEvent);
        }
        else
        {
            // Disabling here runs OnDisable. Its deathmatch check then skips removing a listener
            // that was never added.
            enabled = false;
        }
    }

    private void OnDisable()
    {
        if (Game.instance.IsDeathmatch())
        {
            Events.instance.RemoveListener<SuddenDeathEvent>(HandleOnSuddenDeathEvent);
        }
    }

    private void HandleOnSuddenDeathEvent(SuddenDeathEvent e)
    {
        // Only exactly 2 or 1 remaining triggers a cue; any other score does nothing.
        if (e.ScoreRemaining == 2 && !_twoKillsLeftPlayed)
        {
            MusicSystem.FadeOutCurrentAndFadeInTenseMusic();
            AudioHandler.PlayClip(TwoKillsLeftClip, 1f, "Voices", false);
            _twoKillsLeftPlayed = true;
        }
        else if (e.ScoreRemaining == 1 && !_oneKillLeftPlayed)
        {
            AudioHandler.PlayClip(OneKillLeftClip, 1f, "Voices", false);
            _oneKillLeftPlayed = true;
        }
    }
}
