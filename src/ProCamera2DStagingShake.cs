/*
 * Shakes the attached ProCamera2D camera with the Default preset on space, or with the Huuuge
 * preset if space is pressed again within 0.2 seconds.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class ProCamera2DStagingShake : MonoBehaviour {
  ProCamera2DShake shaker;

  public int tapCount;
  public float tapCooler = 0.2f;

  void Awake() {
    shaker = GetComponent<ProCamera2DShake>();
  }

  void Update() {
    if (Input.GetKeyDown("space")) {
      // A second press within the cooldown is a double tap.
      if (tapCooler > 0 && tapCount == 1) {
        shaker.ShakeUsingPreset("Huuuge");
        Debug.Log("Huge Shake");
      } else {
        shaker.ShakeUsingPreset("Default");
        Debug.Log("Default");
        tapCooler = 0.2f;
        tapCount++;
      }
    }

    // tapCooler falls by frame time and tapCount resets once it runs out, so a second press 0.15 s
    // after the first gives the huge shake while one at 0.25 s starts a new default shake.
    if (tapCooler > 0) {
      tapCooler -= 1 * Time.deltaTime;
    } else {
      tapCount = 0;
    }
  }
}
