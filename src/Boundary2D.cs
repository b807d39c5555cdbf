/// <summary>
/// A rectangle in world units; Left is less than Right and Bottom less than Top.
/// </summary>
[System.Serializable]
public struct Boundary2D
{
  public float Left;
  public float Right;
  public float Top;
  public float Bottom;
}
