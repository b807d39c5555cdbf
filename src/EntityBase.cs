/*
 * Base for damageable entities: holds Health and the last hitter's ID, subtracts damage, and calls
 * the DamageableDestroyed hook that subclasses override.
 */
using UnityEngine;

public abstract class EntityBase : MonoBehaviour, IDamageable
{
    public int Health;
    /// <summary>
    /// -1 means no player hit has been recorded yet.
    /// </summary>
    public int LastHitPlayerID = -1; 

    public virtual void ApplyDamage(int damage)
    {
        Health -= damage;

        // Runs on every hit while Health is zero or below, not only the first, so overrides must
        // guard against repeats.
        if (Health <= 0)
            DamageableDestroyed();
    }

    public virtual void DamageableDestroyed()
    {

    }

    public void ReceiveShockwave(GameObject collidedWith)
    {
        // Expects the collided object's parent to carry the Megasplosive.
        var megasplosive = collidedWith.transform.parent.GetComponent<Megasplosive>();
        var _rigidbody = GetComponent<Rigidbody2D>();
        megasplosive.ApplyShockwave(this.gameObject, _rigidbody);
    }
    public virtual void SetHealth (int healthValue)
    {
        Health = healthValue;
    }

}
