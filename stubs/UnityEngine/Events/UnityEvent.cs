// Stand-in for Unity (UnityEngine.Events): UnityEvent and UnityEvent<T0>, listeners called in order.
namespace UnityEngine.Events
{
    public class UnityEvent
    {
        UnityAction _calls;

        public void AddListener(UnityAction call) => _calls += call;

        public void Invoke() => _calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call) => _calls += call;

        public void Invoke(T0 arg0) => _calls?.Invoke(arg0);
    }
}
