/// <summary>
/// Contract for anything that takes integer damage and can be told it was destroyed.
/// </summary>
public interface IDamageable
{
  void ApplyDamage(int damage);
  void DamageableDestroyed();
}
