using Braridex;
using UnityEngine;

/// <summary>
/// A ship's shot, on the same GameObject as its trigger collider. It flies along its direction and
/// recycles itself after LifeSpan seconds, unless a hit recycles it first. It takes its owner's
/// layer, which does not collide with itself, so it never hits its own ship.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public abstract class ProjectileBase : MonoBehaviour
{
  public int Damage = 1;
  public float Speed = 150f;
  public float LifeSpan = 2f;
  [HideInInspector]
  public int OwnerID;
  [HideInInspector]
  public bool IsBotProjectile;

  public virtual void InitProjectile(ShipBehaviour owner, Vector3 direction, Quaternion rotation, bool isBot)
  {
    OwnerID = owner.PlayerID;
    IsBotProjectile = isBot;
    transform.rotation = rotation;
    transform.SetLayersRecursively(owner.LayerName + owner.PlayerID);
    GetComponent<Rigidbody2D>().velocity = direction * Speed;
    this.InvokeLater(LifeSpan, () => gameObject.Recycle());
  }
}
