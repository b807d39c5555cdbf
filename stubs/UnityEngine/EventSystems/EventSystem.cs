// Stand-in for Unity (UnityEngine.EventSystems): EventSystem, the current UI selection.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// No deselect or select events are sent, unlike Unity.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}
