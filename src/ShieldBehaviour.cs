/*
 * A one-hit shield around the ship that settles trigger contacts into damage. A ship in melee
 * deals 1 damage, projectiles deal their Damage and record their owner, and warship projectiles
 * deal damage with owner −1. ApplyDamage passes through the base class, cancels any recharge and
 * adds rumble and screen shake. Damage above 1 goes on to the ship body. Damage of exactly 1 drops
 * the shield, turns on the body collider and starts a 4 s recharge. The recharge restores health,
 * colour and the shield unless the ship is critical by then.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ShipBodyBehaviour))]
public class ShieldBehaviour : EntityBase {
    private Collider2D _collider2D;
    private ShieldHitAnimationBehaviour _shieldHitAnimationBehaviour;
    private SpriteRenderer _spriteRenderer;
    private ShipBehaviour _shipBehaviour;
    private ShipBodyBehaviour _shipBodyBehaviour;
    private IEnumerator _rechargeShieldCoroutine;
    private WaitForSeconds _shieldRechargeWaitTime = new WaitForSeconds(4f);

    /// <summary>
    /// With the default of 1, AddHealth never raises Health above 1.
    /// </summary>
    public int MaxHealth = 1;
    public int HealthToAddOnRecharge = 1;

    public ParticleSystem ShieldHitExplosion;
    public AudioClip ShieldHitClip;
    public Color ShieldOriginalColor;
    public ParticleSystem ShieldParticleSystem;

    private void Awake() {
        _collider2D = GetComponent<Collider2D>();
        _shieldHitAnimationBehaviour = GetComponentInChildren<ShieldHitAnimationBehaviour>();
        ShieldParticleSystem = GetComponentInChildren<ParticleSystem>();
        _shipBehaviour = GetComponentInParent<ShipBehaviour>();
        _shipBodyBehaviour = transform.parent.GetComponentInChildren<ShipBodyBehaviour>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Empty, so only trigger contacts damage the shield.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {
    }

    private void OnTriggerEnter2D(Collider2D other) {
        var player = other.gameObject.GetComponentInParent<ShipBehaviour>();

        // Melee stuff
        if (player && player.IsInMelee) {
            if (_shipBehaviour.IsBot && player.IsBot) return; // Don't allow bots to take each other out

            // A melee hit deals 1 damage, which drops the shield through the damage-of-1 path in
            // ApplyDamage.
            ApplyDamage(1); // Auto dead with melee
            return;
        }

        // Projectile stuff
        var projectileBase = other.gameObject.GetComponent<ProjectileBase>();
        if (projectileBase) {
            if (_shipBehaviour.IsBot && projectileBase.IsBotProjectile) return; // Don't allow bots to take each other out

            var projectile = projectileBase.gameObject.GetComponent<LaserProjectile>();
            if (projectile != null && projectile.IsReflected) {
                Events.instance.Emit(new ReflectedProjectileHitEvent(projectileBase.OwnerID));
            }
            LastHitPlayerID = projectileBase.OwnerID;
            // The projectile goes back to its pool before damage is applied, so it is spent on
            // this shield.
            projectileBase.Recycle();
            ApplyDamage(projectileBase.Damage);
            return;
        }

        var warshipProjectile = other.gameObject.GetComponent<WarshipProjectile>();
        if (warshipProjectile) {
            // −1 records that no player made this hit.
            LastHitPlayerID = -1;
            ApplyDamage(warshipProjectile.Damage);
            return;
        }
    }

    private IEnumerator RechargeShield() {
        yield return _shieldRechargeWaitTime;
        // If the ship is critical when the wait ends, the shield stays down, and this coroutine
        // does not try again.
        if (_shipBehaviour.IsCritical) {
            yield break;
        }
        AddHealth(HealthToAddOnRecharge);
        SetShieldColor(ShieldOriginalColor);
        EnableShield();
        // Turns off the body collider that ApplyDamage turned on, so the restored shield takes the
        // hits again.
        _shipBodyBehaviour.DeactivateBodyCollider();
    }

    // Add health, capped at MaxHealth
    public void AddHealth(int amount) {
        var newAmount = Health + amount;
        // For example, Health 0 plus 1 gives 1, and Health 1 plus 1 is capped to 1.
        Health = newAmount >= MaxHealth ? MaxHealth : newAmount;
    }

    // Take Damage
    public override void ApplyDamage(int damage) {
        base.ApplyDamage(damage);

        StopShieldRecharge();
        RewiredVibrationService.Vibrate(0.3f, 0.3f);
        ScreenShakeHandler.Shake(ScreenShakeHandler.Preset.Small);
        // Damage above 1 is forwarded to the ship body with the same hit owner and then returns at
        // the next check, so the shield itself is not dropped. Damage of 0 or less only triggers
        // the base call and the feedback.
        if (damage > 1) {
            _shipBodyBehaviour.LastHitPlayerID = LastHitPlayerID;
            _shipBodyBehaviour.ApplyDamage(damage);
        }
        if (damage != 1) {
            return;
        }

        _shipBodyBehaviour.ActivateBodyCollider();
        StartShieldRecharge();
        SetShieldColor(Color.white);
        DisableShield();
        _shieldHitAnimationBehaviour.Play();
        Instantiate(ShieldHitExplosion, transform.position, Quaternion.identity);
        AudioHandler.PlayClipAt(ShieldHitClip, transform.position, true);
    }

    public void DisableShield() {
        _collider2D.enabled = false;
        _spriteRenderer.enabled = false;
        ShieldParticleSystem.Stop();
    }

    public void EnableShield() {
        _collider2D.enabled = true;
        _spriteRenderer.enabled = true;
        ShieldParticleSystem.Play();
    }

    public void SetShieldColor(Color color) {
        _spriteRenderer.color = color;
        _shieldHitAnimationBehaviour.GetComponent<SpriteRenderer>().color = color;
        ShieldParticleSystem.startColor = color;
    }

    public void StartShieldRecharge() {
        // Only the latest run is kept, so StopShieldRecharge stops the most recent recharge.
        _rechargeShieldCoroutine = RechargeShield();
        StartCoroutine(_rechargeShieldCoroutine);
    }

    public void StopShieldRecharge() {
        if (_rechargeShieldCoroutine != null) {
            StopCoroutine(_rechargeShieldCoroutine);
        }
    }

    public bool ShieldIsDown() {
        // Only exactly 0 counts as down.
        if(Health == 0) {
            return true;
        }
        return false;
    }
}
