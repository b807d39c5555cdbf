using UnityEngine;

public static class Position
{
  /// <summary>
  /// Best-candidate sampling: of samples random points inside the area, returns the one whose
  /// nearest ship (tag "Player") is farthest away. With no ship, the first point wins.
  /// </summary>
  public static Vector2 GetBestCandidate(int samples, Boundary2D area)
  {
    var ships = GameObject.FindGameObjectsWithTag("Player");
    var bestCandidate = new Vector2();
    var bestDistance = -1f;

    for (int i = 0; i < samples; i++) {
      var candidate = new Vector2(Random.Range(area.Left, area.Right), Random.Range(area.Bottom, area.Top));
      var nearestDistance = Mathf.Infinity;
      foreach (var ship in ships) {
        var distance = Vector2.Distance(candidate, ship.transform.position);
        if (distance < nearestDistance) {
          nearestDistance = distance;
        }
      }

      if (nearestDistance > bestDistance) {
        bestCandidate = candidate;
        bestDistance = nearestDistance;
      }
    }

    return bestCandidate;
  }
}
