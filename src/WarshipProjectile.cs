using Braridex;
using UnityEngine;

/// <summary>
/// The warship's shot. It is not a ProjectileBase, so its hits credit no player. It passes through
/// ships; only a large asteroid stops it, else it recycles itself after LifeSpan seconds.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class WarshipProjectile : MonoBehaviour
{
  public int Damage = 2;
  public float Speed = 60f;
  public float LifeSpan = 8f;

  public void InitProjectile(Vector3 direction)
  {
    direction.Normalize();
    transform.rotation = transform.LookAt2D(transform.position + direction);
    GetComponent<Rigidbody2D>().velocity = direction * Speed;
    this.InvokeLater(LifeSpan, () => gameObject.Recycle());
  }
}
