/*
 * Drives a ship's critical state, a few seconds of random impulses that end in its destruction.
 * OnEnable starts _addCriticalForces, which schedules CancelCritical after 4 seconds and, while
 * ShipBehaviour reports critical, pushes the body along _currentVector every 0.3 to 0.4 seconds
 * with a scale punch. Human ships refresh _currentVector from the Rewired move axes every 0.5
 * seconds, and bots set it through SetCurrentVector. CancelCritical stops the sound and both loops
 * and forces destruction if the ship is still intact.
 */
using System.Collections;
using DG.Tweening;
using Braridex;
using Rewired;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Rigidbody2D))]
public class CriticalBehaviour : MonoBehaviour
{
    public AudioClip ShipCriticalClip1;
    public AudioClip ShipCriticalClip2;
    public AudioClip ShipCriticalClip3;

    private AudioSource _audioSource;
    private IEnumerator _criticalCoroutine;
    private Vector2 _currentVector;
    private IEnumerator _getInputCoroutine;
    private MeleeFireballBehaviour _meleeFireballBehaviour;
    private Rewired.Player _playerInput;
    private Rigidbody2D _rigidbody;
    private ShipBehaviour _shipBehaviour;
    private ShipBodyBehaviour _shipBodyBehaviour;
    private ShipCriticalEnergyBehaviour _shipCriticalEnergyBehaviour;
    /// <summary>
    /// Counts force pulses and sets the punch size; it is not reset in OnEnable.
    /// </summary>
    private int _loopTimes;

    private WaitForSeconds _getInputSampleRate = new WaitForSeconds(0.5f);

    private void OnEnable()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _shipBehaviour = GetComponent<ShipBehaviour>();
        _shipBodyBehaviour = GetComponentInChildren<ShipBodyBehaviour>();
        _shipCriticalEnergyBehaviour = GetComponentInChildren<ShipCriticalEnergyBehaviour>();

        _shipCriticalEnergyBehaviour.Play();

        _playerInput = _shipBehaviour.PlayerInput;
        _criticalCoroutine = _addCriticalForces();
        _getInputCoroutine = _getInput();

        StartCoroutine(_criticalCoroutine);

        if (!_shipBehaviour.IsBot)
        {
            StartCoroutine(_getInputCoroutine);
        }
    }

    public void CancelCritical()
    {
        _stopSfx();
        StopCoroutine(_criticalCoroutine);
        StopCoroutine(_getInputCoroutine);

        if (!_shipBehaviour.IsDestroyed)
        {
            _shipBodyBehaviour.Health = -999;
            _shipBodyBehaviour.DecideShipsFate(true);
        }
    }

    private IEnumerator _getInput()
    {
        _currentVector.x = _playerInput.GetAxis("Move Horizontal");
        _currentVector.y = _playerInput.GetAxis("Move Vertical");

        yield return _getInputSampleRate;
        // Kept in the field, so CancelCritical stops the current link of the chain.
        _getInputCoroutine = _getInput();
        StartCoroutine(_getInputCoroutine);
    }

    public void SetCurrentVector(Vector2 newVector)
    {
        _currentVector = newVector;
    }

    public void _stopSfx()
    {
        // _audioSource is the source of the last clip played, so only that one is stopped.
        if (_audioSource != null)
        {
            _audioSource.Stop();
        }
    }

    private void _playSfx()
    {
        var sfxChance = Random.value;

        // Random.value falls between 0 and 1, giving about 23% for the first clip, 54% for the
        // second and 23% for the third.
        if (sfxChance < 0.23f)
        {
            _audioSource = AudioHandler.PlayClipAt(ShipCriticalClip1, transform.position, false, "Sfx", false, 1f);
        }
        else if (sfxChance < 0.77f)
        {
            _audioSource = AudioHandler.PlayClipAt(ShipCriticalClip2, transform.position, false, "Sfx", false, 1f);
        }
        else
        {
            _audioSource = AudioHandler.PlayClipAt(ShipCriticalClip3, transform.position, false, "Sfx", false, 1f);
        }
    }

    private IEnumerator _addCriticalForces()
    {
        float explosionDelay = 4.0f;

        this.InvokeLater(explosionDelay, (() =>
        {
            CancelCritical();
        }));

        _playSfx();

        // Ends once IsCritical turns false, and the scheduled CancelCritical also stops it after 4
        // seconds.
        while (_shipBehaviour.IsCritical)
        {
            _loopTimes++;
            // Range on ints gives 40 to 129 impulse units along the normalized direction. With no
            // input the direction is zero and nothing is pushed.
            int criticalMoveForce = Random.Range(40, 130);
            // Grows with the pulse count and is clamped. Pulse 1 gives 0.07, raised to 0.2; pulse
            // 5 gives 0.35; pulse 8 gives 0.56, capped at 0.5.
            float punchAmount = Mathf.Clamp(_loopTimes * 0.07f, 0.2f, 0.5f);
            float nextCycle = Random.Range(0.3f, 0.4f);

            _rigidbody.AddForce(_currentVector.normalized * criticalMoveForce, ForceMode2D.Impulse);
            GetComponent<Transform>().DOPunchScale(new Vector2(punchAmount, punchAmount), nextCycle, vibrato: 5,
                elasticity: 0.1f);
            // The punch lasts as long as the wait, so each pulse's animation ends as the next
            // begins.
            yield return new WaitForSeconds(nextCycle);
        }
    }
}
