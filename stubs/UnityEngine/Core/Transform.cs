// Stand-in for Unity (UnityEngine): Transform (position, rotation, scale, hierarchy) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        [field: SerializeField] public Vector3 localPosition { get; set; }
        [field: SerializeField] public Quaternion localRotation { get; set; } = Quaternion.identity;
        [field: SerializeField] public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : Quaternion.Multiply(_parent.rotation, localRotation);
            set => localRotation = _parent == null ? value : Quaternion.Multiply(Quaternion.Inverse(_parent.rotation), value);
        }

        internal Vector3 lossyScale => _parent == null ? localScale : Mul(_parent.lossyScale, localScale);

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Mul(lossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        public void SetParent(Transform newParent)
        {
            if (newParent == _parent) return;
            bool was = gameObject.activeInHierarchy;
            var pos = position;
            var rot = rotation;
            var lossy = lossyScale;
            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
            localScale = _parent == null ? lossy : Div(lossy, _parent.lossyScale);
            rotation = rot;
            position = pos;
            Engine.ActivationChanged(gameObject, was);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is; Unity reorders roots within the scene instead.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(System.Math.Min(index, _parent.children.Count), this);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string n) => Find(n);

        internal void CopyTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.localScale = localScale;
            other._parent = _parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = other;
            foreach (var c in children) c._parent = other;
            other.children.AddRange(children);
        }

        internal void AttachClone(Transform cloneParent)
        {
            _parent = cloneParent;
            cloneParent.children.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 anchoredPosition { get; set; }
        [field: SerializeField] public Vector2 sizeDelta { get; set; }
    }
}
