/*
 * Transform helpers that give a whole hierarchy one layer and find the z rotation that faces a
 * point in 2D.
 */
using UnityEngine;

namespace Braridex
{
  public static class TransformExtensions
  {
    public static void SetLayersRecursively(this Transform transform, string layerName)
    {
      transform.SetLayersRecursively(LayerMask.NameToLayer(layerName));
    }

    public static void SetLayersRecursively(this Transform transform, int layer)
    {
      // Includes the root itself; inactive children are skipped by this overload.
      foreach (var child in transform.GetComponentsInChildren<Transform>()) {
        child.gameObject.layer = layer;
      }
    }

    /// <summary>
    /// The rotation about z that points local +x at the target.
    /// </summary>
    public static Quaternion LookAt2D(this Transform transform, Vector3 target)
    {
      var direction = target - transform.position;
      // Only x and y matter: a target straight above gives 90 degrees, and one to the left gives
      // 180.
      return Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
    }
  }
}
