// Stand-in for Unity (UnityEngine): Component, a part of a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        /// <summary>
        /// Neither hook is part of Unity's Component; both do nothing unless a subclass overrides
        /// them.
        /// </summary>
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }
}
