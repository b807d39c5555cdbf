/*
 * Slides the four player panels from outer corner positions to their grid positions each time the
 * menu is enabled. OnDisable snaps them back, so the next enable replays the slide. The panels use
 * staggered durations from 0.5 to 1.79 seconds with an OutQuart ease, so they arrive one after
 * another.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectMenuAnimations : MonoBehaviour {
    
    public GameObject Player0Panel;
    public GameObject Player1Panel;
    public GameObject Player2Panel;
    public GameObject Player3Panel;
    
    /// <summary>
    /// Each start point lies in the same quadrant as its end point. For example, panel 0 travels
    /// from (-400, 400) to (-168, 108).
    /// </summary>
    private Vector2 _player0PanelStart = new Vector2(-400, 400);
    private Vector2 _player1PanelStart = new Vector2(400, 400);
    private Vector2 _player2PanelStart = new Vector2(-400, -400);
    private Vector2 _player3PanelStart = new Vector2(400, -400);

    /// <summary>
    /// These are public fields, so values serialized in the Inspector replace these defaults.
    /// </summary>
    public Vector2 Player0PanelEnd = new Vector2(-168, 108);
    public Vector2 Player1PanelEnd = new Vector2(168, 108);
    public Vector2 Player2PanelEnd = new Vector2(-168, -108);
    public Vector2 Player3PanelEnd = new Vector2(168, -108);

    private void OnEnable() {
        _resetPlayerPanelPositions();
        _animateInPlayerPanels();
    }

    private void OnDisable() {
        _resetPlayerPanelPositions();
    }

    /// <summary>
    /// Called both before the slide-in and on disable, so a panel never begins a new slide from
    /// where the last one stopped.
    /// </summary>
    private void _resetPlayerPanelPositions() {
        Player0Panel.GetComponent<RectTransform>().localPosition = _player0PanelStart;
        Player1Panel.GetComponent<RectTransform>().localPosition = _player1PanelStart;
        Player2Panel.GetComponent<RectTransform>().localPosition = _player2PanelStart;
        Player3Panel.GetComponent<RectTransform>().localPosition = _player3PanelStart;
    }

    private void _animateInPlayerPanels() {
        // The true argument snaps positions to whole pixels while the tween runs.
        Player0Panel.GetComponent<RectTransform>()
            .DOAnchorPos(Player0PanelEnd, 0.5f, true)
            .SetEase(Ease.OutQuart);
        
        Player1Panel.GetComponent<RectTransform>()
            .DOAnchorPos(Player1PanelEnd, 0.93f, true)
            .SetEase(Ease.OutQuart);
        
        Player2Panel.GetComponent<RectTransform>()
            .DOAnchorPos(Player2PanelEnd, 1.15f, true)
            .SetEase(Ease.OutQuart);
        
        Player3Panel.GetComponent<RectTransform>()
            .DOAnchorPos(Player3PanelEnd, 1.79f, true)
            .SetEase(Ease.OutQuart);
    }
}
