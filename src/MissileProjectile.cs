/// <summary>
/// The charged heavy shot: Damage 2 is passed on to the ship's body even while its shield is up.
/// </summary>
public class MissileProjectile : ProjectileBase
{
  public MissileProjectile()
  {
    Damage = 2;
    Speed = 100f;
    LifeSpan = 3f;
  }
}
