// Stand-in for Unity (UnityEngine.EventSystems): BaseEventData, AxisEventData and MoveDirection.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system is ignored; Unity's event data keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public MoveDirection moveDir { get; set; }
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down
    }
}
