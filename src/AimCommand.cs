using UnityEngine;

/// <summary>
/// Turns the ship to its AimController's current stick angle.
/// </summary>
public class AimCommand : Command
{
  public override void Execute(GameObject gameObject)
  {
    var aimController = gameObject.GetComponent<AimController>();
    aimController.Aim(aimController.AimAngle);
  }
}
