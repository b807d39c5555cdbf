/*
 * Runs the self-destruct countdown for a player's marker. While Active, Update counts down from
 * StartCountdownTimer and calls SelfDestruct on the followed ship's body at zero. Activate also
 * starts a coroutine that turns the ship and marker red in ever faster pulses, playing a warning
 * sound each pulse during battle. Deactivate stops it and restores the default material. The timer
 * is reset on enable or through ResetTimer.
 */
using Braridex;
using UnityEngine;
using System.Collections;

public class SelfDestruct : MonoBehaviour
{
    public bool Active;
    public float StartCountdownTimer = 3f;

    private float _countdownTimer;
    /// <summary>
    /// Must equal the 0.1 s in _flashMaterialWaitTime, because each pulse's wait subtracts it to
    /// keep the phases on schedule.
    /// </summary>
    private float _flashMaterialDuration = 0.1f;
    private PlayerMarker _playerMarker;
    private ShipBodyBehaviour _shipBodyBehaviour;
    private ShipSpriteBehaviour _shipSpriteBehaviour;
    private WaitForSeconds _flashMaterialWaitTime= new WaitForSeconds(0.1f);
    private AudioSource _outOfBoundsAudioSource;

    private void Awake()
    {
        _outOfBoundsAudioSource = GetComponent<AudioSource>();
    }

    private void OnEnable () {
        ResetTimer();
    }

    private void Start ()
    {
        _playerMarker = GetComponent<PlayerMarker>();

        // Ship parts are looked up once through the followed player. Without one they stay null
        // and flashing is skipped.
        if (_playerMarker.PlayerToFollow)
        {
            _shipBodyBehaviour = _playerMarker.PlayerToFollow.GetComponentInChildren<ShipBodyBehaviour>();
            _shipSpriteBehaviour = _playerMarker.PlayerToFollow.GetComponentInChildren<ShipSpriteBehaviour>();
        }
        else
        {
            Debug.Log("wtf, how did we get down here? We can't have this! :)");
        }

    }

    private void Update ()
    {
        CheckTimer();
    }

    private void CheckTimer ()
    {
        // The timer pauses rather than resets while inactive; ResetTimer starts it over.
        if (!Active) return;

        _countdownTimer -= Time.deltaTime;

        if (_countdownTimer <= 0)
            _shipBodyBehaviour.SelfDestruct();
    }

    public void Activate ()
    {
        Active = true;
        StartCoroutine(FlashShipBody());
    }

    public void Deactivate ()
    {
        Active = false;
        // This stops FlashShipBody mid-pulse, so the default material is restored explicitly
        // below.
        StopAllCoroutines();

        if (_shipSpriteBehaviour != null)
            _shipSpriteBehaviour.SetMaterialDefault();
    }

    public void ResetTimer ()
    {
        _countdownTimer = StartCountdownTimer;
    }

    private IEnumerator FlashShipBody ()
    {
        if (!_shipSpriteBehaviour)
            yield break;

        // The countdown splits into three equal phases with 2, 3 and 5 pulses. With the default 3
        // s each phase lasts 1 s, and each pulse is 0.1 s red followed by 0.4 s, about 0.23 s, or
        // 0.1 s of default. The flashing therefore speeds up and ends with the countdown.
        float countdownTimerInThirds = StartCountdownTimer / 3;

        int sectionFlashes = 2;

        for (int i = 0; i < sectionFlashes; i++)
        {
            _shipSpriteBehaviour.SetMaterialRedOpaque();
            // Every sprite under the marker is switched as well as the ship material, so the
            // marker flashes in step with the ship.
            var spriteRenderers = _playerMarker.GetComponentsInChildren<SpriteRenderer>();

            foreach(var spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = _shipSpriteBehaviour.RedOpaqueMaterial;
            }
            PlayOutOfBoundsAudio();
            yield return _flashMaterialWaitTime;

            _shipSpriteBehaviour.SetMaterialDefault();
            spriteRenderers = _playerMarker.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = _shipSpriteBehaviour.DefaultMaterial;
            }
            yield return new WaitForSeconds(countdownTimerInThirds / sectionFlashes - _flashMaterialDuration);
        }

        sectionFlashes = 3;

        for (int i = 0; i < sectionFlashes; i++)
        {
            _shipSpriteBehaviour.SetMaterialRedOpaque();
            var spriteRenderers = _playerMarker.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = _shipSpriteBehaviour.RedOpaqueMaterial;
            }
            PlayOutOfBoundsAudio();
            yield return _flashMaterialWaitTime;

            _shipSpriteBehaviour.SetMaterialDefault();
            spriteRenderers = _playerMarker.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = _shipSpriteBehaviour.DefaultMaterial;
            }
            yield return new WaitForSeconds(countdownTimerInThirds / sectionFlashes - _flashMaterialDuration);
        }

        sectionFlashes = 5;

        for (int i = 0; i < sectionFlashes; i++)
        {
            _shipSpriteBehaviour.SetMaterialRedOpaque();
            var spriteRenderers = _playerMarker.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = _shipSpriteBehaviour.RedOpaqueMaterial;
            }
            PlayOutOfBoundsAudio();
            yield return _flashMaterialWaitTime;

            _shipSpriteBehaviour.SetMaterialDefault();
            spriteRenderers = _playerMarker.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = _shipSpriteBehaviour.DefaultMaterial;
            }
            yield return new WaitForSeconds(countdownTimerInThirds / sectionFlashes - _flashMaterialDuration);
        }
    }

    private void PlayOutOfBoundsAudio ()
    {
        // The warning sound stays silent outside an active battle.
        if (!Arena.instance.BattleIsOn) return;

        _outOfBoundsAudioSource.Play();
    }
}
