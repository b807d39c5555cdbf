using UnityEngine;

namespace Braridex
{
  public static class Rigidbody2DExtensions
  {
    /// <summary>
    /// One impulse away from the explosion, falling linearly to 0 at the radius. A missing body is
    /// ignored.
    /// </summary>
    public static void NewAddExplosionForce(this Rigidbody2D rigidbody, float explosionForce, Vector2 explosionPosition, float explosionRadius)
    {
      if (rigidbody == null) {
        return;
      }

      var offset = (Vector2)rigidbody.transform.position - explosionPosition;
      var falloff = 1f - offset.magnitude / explosionRadius;
      if (falloff > 0f) {
        rigidbody.AddForce(offset.normalized * explosionForce * falloff, ForceMode2D.Impulse);
      }
    }
  }
}
