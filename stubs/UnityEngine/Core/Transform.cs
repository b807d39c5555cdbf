// Stand-in for Unity (UnityEngine): Transform (position, rotation, scale, hierarchy) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 localPos;
        [SerializeField] internal Quaternion localRot = Quaternion.identity;
        [SerializeField] internal Vector3 scale = Vector3.one;

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 localScale
        {
            get => scale;
            set => scale = value;
        }

        public Vector3 position
        {
            get => _parent == null ? localPos : _parent.TransformPoint(localPos);
            set => localPos = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRot : Quaternion.Multiply(_parent.rotation, localRot);
            set => localRot = _parent == null ? value : Quaternion.Multiply(Quaternion.Inverse(_parent.rotation), value);
        }

        internal Vector3 lossyScale => _parent == null ? scale : Mul(_parent.lossyScale, scale);

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        internal Transform root => _parent == null ? this : _parent.root;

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
            scale = _parent == null ? lossy : Div(lossy, _parent.lossyScale);
            rotation = rot;
            position = pos;
            Engine.ActivationChanged(gameObject, was);
        }

        public void SetSiblingIndex(int index)
        {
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
            other.localPos = localPos;
            other.localRot = localRot;
            other.scale = scale;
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
