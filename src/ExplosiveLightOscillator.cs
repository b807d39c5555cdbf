/*
 * Makes a light pulse red by sampling a sine of level time every 0.05 seconds.
 */
using System.Collections;
using UnityEngine;

public class ExplosiveLightOscillator : MonoBehaviour
{
    private Light _light;
    private float _amplitude = 1f; // Range
    private float _period = .8f; // Time between
    private WaitForSeconds _oscillationSampleRate = new WaitForSeconds(.05f);

    private void OnEnable()
    {
        _light = GetComponent<Light>();
        StartCoroutine(_oscillate());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator _oscillate()
    {
        yield return _oscillationSampleRate;
        
        // Dividing by 0.8 gives a full sine cycle of about 5 seconds (2π × 0.8).
        float theta = Time.timeSinceLevelLoad / _period;
        float distance = _amplitude * Mathf.Sin(theta);
        // Sine values below 0.35 stay at 0.35. Example: at the floor, range is 14, intensity 1.4
        // and red 0.35; at the 0.9 cap they are 36, 3.6 and 0.9.
        float distanceNormalized = Mathf.Clamp(distance, .35f, .9f);

        _light.range = distanceNormalized * 40f;
        _light.intensity = distanceNormalized * 4;
        _light.color = new Color(distanceNormalized, 0, 0, 1f);

        // Restarts itself instead of looping; StopAllCoroutines in OnDisable ends the chain.
        StartCoroutine(_oscillate());
    }
}
