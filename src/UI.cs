using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Braridex.Helpers
{
  public static class UI
  {
    public static void Show(GameObject gameObject)
    {
      gameObject.SetActive(true);
    }

    public static void Hide(GameObject gameObject)
    {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the object and selects it, or its first active Selectable child, for gamepad
    /// navigation. The selection is cleared first, so re-selecting the same object fires again.
    /// </summary>
    public static void ShowAndSelect(GameObject gameObject)
    {
      Show(gameObject);
      var selectable = gameObject.GetComponentInChildren<Selectable>();
      EventSystem.current.SetSelectedGameObject(null);
      EventSystem.current.SetSelectedGameObject(selectable.gameObject);
    }
  }
}
