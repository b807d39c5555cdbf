using Braridex;
using UnityEngine;

/// <summary>
/// The light shot: Damage 1 breaks a shield. An ice asteroid turns it away; it still counts as its
/// shooter's shot.
/// </summary>
public class LaserProjectile : ProjectileBase
{
  [HideInInspector]
  public bool IsReflected;

  public override void InitProjectile(ShipBehaviour owner, Vector3 direction, Quaternion rotation, bool isBot)
  {
    IsReflected = false;
    base.InitProjectile(owner, direction, rotation, isBot);
  }

  public void Reflect(Vector3 reflectFrom)
  {
    IsReflected = true;
    var direction = (transform.position - reflectFrom).normalized;
    transform.rotation = transform.LookAt2D(transform.position + direction);
    GetComponent<Rigidbody2D>().velocity = direction * Speed;
  }
}
