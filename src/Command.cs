using UnityEngine;

/// <summary>
/// An action carried out on a game object.
/// </summary>
public abstract class Command
{
  public abstract void Execute(GameObject gameObject);
}
