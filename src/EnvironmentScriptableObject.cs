/*
 * Asset for one environment's look: its name, background sprite, two background matrix vectors, a
 * prefab of extra objects with its placement, and sky, equator, sprite and cloud-particle colours.
 */
using UnityEngine;

[System.Serializable]
public class EnvironmentScriptableObject : ScriptableObject {
  public string EnvironmentName;
  public Sprite BackgroundImage;
  public GameObject EnvironmentSpecificObjectsPrefab;
  public Vector2 EnvironmentSpecificObjectsPosition;

  public Vector2 BackgroundMatrixStart;
  public Vector2 BackgroundMatrixEnd;

  public Color SkyColor;
  public Color EquatorColor;
  public Color BGSpriteColor;
  public Color CloudParticlesColor;
}
