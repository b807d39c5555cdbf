// Stand-in for Unity (UnityEngine): GameObject, with activation, tags, layers and component lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool persistent;
        string _tag = "Untagged";
        int _layer;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public int layer
        {
            get => _layer;
            set => _layer = value is >= 0 and < 32 ? value : throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
        }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public string tag
        {
            get => _tag;
            set => _tag = Engine.tags.Contains(value) ? value : throw new Exception("Tag: " + value + " is not defined.");
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Engine.ActivationChanged(this, was);
        }

        /// <summary>
        /// Matches the name exactly, unlike Unity, which also accepts a path with '/' to find an
        /// object by its place in the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy && o.tag == tag).ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
            var c = Attach(type);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform rect && components[0] is not RectTransform)
            {
                transform.CopyTo(rect);
                components[0] = rect;
            }
            else components.Add(c);
            return c;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => Descendants(this).SelectMany(o => o.components).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is T found) return found;
            return default;
        }

        static IEnumerable<GameObject> Descendants(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    foreach (var o in Descendants(child.gameObject)) yield return o;
        }
    }
}
