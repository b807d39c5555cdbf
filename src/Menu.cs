/*
 * Drives the title screen. On Start it switches every Rewired map to menu input, hides
 * exhibition-only buttons, plays the camera's enter transition, shows the main menu after 1.5
 * seconds and starts a bloom-and-noise camera effect. The effect opens with a fixed ten-second
 * burst. After that, _cameraEffectsLoop reschedules itself through Invoke with new random values
 * each round, so it keeps running until its invokes are cancelled or the object is destroyed.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using Braridex;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour {
    
    public AudioClip Astervoid2000Clip;
    
    public List<Button> ExhibitionModeButtonsToHide;
    public GameObject MainMenu;
    
    private void Start() {
        // Requires a RewiredInputMapsService in the scene; the as-cast yields null when there is
        // none.
        var rewiredInputMapsService = FindObjectOfType(typeof(RewiredInputMapsService)) as RewiredInputMapsService;
        rewiredInputMapsService.SetAllMapsToMenu();
        HideButtonsForExhibitionMode();
        ProCamera2D.Instance.GetComponent<ProCamera2DTransitionsFX>().TransitionEnter();
        // Invoke looks the method up by its name string, so renaming _showMenu stops this delayed
        // call without a compile error.
        Invoke("_showMenu", 1.5f);
        _startCameraEffectsLoop();
    }
    
    private void _cameraEffectsLoop() {
        AstervoidCameraEffects.SetBloomIntensity(3f);
        
        // The int overload of Random.Range excludes its upper bound, so duration is 2 to 9
        // seconds; the float ranges include both ends.
        int duration = Random.Range(2, 10);
        float bloomDelay = Random.Range(0.3f, 1.7f);
        float noiseDelay = Random.Range(0.2f, 2f);
        float bloominess = Random.Range(0.75f, 1f);

        AstervoidCameraEffects.Bloomingtons(bloominess, duration);
        AstervoidCameraEffects.BringTheNoise(noiseDelay, duration);
        
        // The next round waits for the effect duration plus a random gap of 0.3 to 1.7 s. For
        // example, duration 4 and bloomDelay 0.5 schedule the next call 4.5 s later.
        Invoke("_cameraEffectsLoop", duration + bloomDelay);
    }
    
    private void _playAnnouncersVoice() {
        AudioHandler.PlayClip(Astervoid2000Clip, 1, "Voices");
    }
    
    private void _showMenu() {
        MainMenu.SetActive(true);
        ResetSceneToSurvival();
    }
    
    private void _startCameraEffectsLoop() {
        int duration = 10;
        float bloominess = 1.5f;
        float noisiness = 1.7f;
        
        AstervoidCameraEffects.Bloomingtons(bloominess, duration);
        AstervoidCameraEffects.BringTheNoise(noisiness, duration);
        
        Invoke("_cameraEffectsLoop", duration);
    }
    
    private void _resetScene(string buttonToSelect) {
        // GameObject.Find matches exact names and skips inactive objects, so "MenuCanvas" and the
        // button must both be active under those names.
        var ToggleUIScript = GameObject.Find("MenuCanvas").GetComponent<ToggleUI>();
        var Survival = GameObject.Find(buttonToSelect);
        
        ToggleUIScript.ShowAndSelect(Survival);
    }
    
    public void ResetSceneToSurvival() {
        _resetScene("Survival Button");
    }
    
    public void HideButtonsForExhibitionMode() {
        // Outside exhibition mode nothing changes. Otherwise each listed button is disabled and
        // hidden, and the main menu panel is resized to 250 by 75.
        if (!Game.instance.ExhibitionMode) return;
        foreach (var button in ExhibitionModeButtonsToHide) {
            button.interactable = false;
            button.gameObject.SetActive(false);
        }
        
        MainMenu.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 75);
    }
}
