// Stand-in for Unity (UnityEngine): EngineHost, UI part: the input module's navigation and submit
// on the EventSystem's selected object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static void Move(MoveDirection direction)
        {
            var eventData = new AxisEventData(EventSystem.current) { moveDir = direction };
            foreach (var handler in SelectedComponents().OfType<IMoveHandler>()) handler.OnMove(eventData);
        }

        public static void Submit()
        {
            // Button and Toggle are handled directly rather than through ISubmitHandler, so other
            // submit handlers on the object are never called.
            foreach (var selectable in SelectedComponents().OfType<Selectable>().Where(s => s.interactable))
            {
                if (selectable is Button button) button.onClick.Invoke();
                else if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn;
            }
        }

        static IEnumerable<Component> SelectedComponents()
        {
            var selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
            if (!selected || !selected.activeInHierarchy) return Enumerable.Empty<Component>();
            return selected.components.Where(c => c is not Behaviour b || b.enabled).ToArray();
        }
    }
}
