// Stand-in for Unity (UnityEngine): 2D colliders, which the physics treats as circles, and Collision2D.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static int _ids;
        internal readonly int id = ++_ids;

        public Collider2D() => Physics2D.colliders.Add(this);

        [field: SerializeField] public bool isTrigger { get; set; }

        internal virtual float extent => 0f;

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return extent * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override float extent => radius;
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2[] points { get; set; } = new Vector2[0];

        internal override float extent => points.Select(p => p.magnitude).DefaultIfEmpty(0f).Max();
    }

    /// <summary>
    /// Carries no data in this stub, unlike Unity's Collision2D, which exposes the other collider,
    /// its game object and the contact points.
    /// </summary>
    public class Collision2D
    {
    }
}
