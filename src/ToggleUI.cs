using UnityEngine;

/// <summary>
/// Lets a canvas show and select one of its elements.
/// </summary>
public class ToggleUI : MonoBehaviour
{
  public void ShowAndSelect(GameObject target)
  {
    Braridex.Helpers.UI.ShowAndSelect(target);
  }
}
