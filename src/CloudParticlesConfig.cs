/*
 * Shows or hides the lit cloud object, first from the saved cloud-particles setting and afterward
 * through ToggleLitCloud.
 */
using UnityEngine;

public class CloudParticlesConfig : MonoBehaviour {

    public GameObject LitCloud;

    private SettingsHandler _settingsHandler;

    void Start () {
      _settingsHandler = Game.instance.GetComponent<SettingsHandler>();
      ToggleLitCloud(_settingsHandler.CloudParticlesOn);
    }

    public void ToggleLitCloud (bool enabled) {
      LitCloud.SetActive(enabled);
    }
}
