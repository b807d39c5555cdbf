// Stand-in for Unity (UnityEngine): Physics2D, plain: colliders overlap as circles (swept along the
// bodies' motion in the step, so fast shots do not pass through); a pair that begins to overlap
// gets OnTriggerEnter2D or OnCollisionEnter2D, and solid pairs stop closing in.
// Also LayerMask, from the host's layer table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly HashSet<long> IgnoredPairs = new HashSet<long>();
        static readonly bool[,] IgnoredLayers = new bool[32, 32];
        static HashSet<long> _touching = new HashSet<long>();

        internal struct Shape
        {
            internal Collider2D collider;
            internal Rigidbody2D body;
            internal Vector2 center, moved;
            internal float radius;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) => IgnoredPairs.Add(Key(collider1, collider2));

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            IgnoredLayers[layer1, layer2] = ignore;
            IgnoredLayers[layer2, layer1] = ignore;
        }

        /// <summary>
        /// No layer mask applies, so every layer is found; Unity's default mask leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Shapes().Where(s => Vector2.Distance(s.center, point) <= s.radius + radius).Select(s => s.collider).ToArray();

        public static Collider2D OverlapPoint(Vector2 point, int layerMask) =>
            Shapes().FirstOrDefault(s => (layerMask & 1 << s.collider.gameObject.layer) != 0 && Vector2.Distance(s.center, point) <= s.radius).collider;

        static long Key(Collider2D a, Collider2D b) => a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id;

        internal static List<Shape> Shapes(float dt = 0f)
        {
            colliders.RemoveAll(c => c.destroyed);
            var shapes = new List<Shape>();
            foreach (var c in colliders)
                if (c.enabled && c.gameObject.activeInHierarchy)
                {
                    var body = c.GetComponentInParent<Rigidbody2D>();
                    shapes.Add(new Shape
                    {
                        collider = c, body = body, center = c.transform.position, radius = c.WorldRadius,
                        moved = body == null ? Vector2.zero : body.velocity * dt
                    });
                }
            return shapes;
        }

        internal static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (var body in bodies)
                if (body.gameObject.activeInHierarchy) body.Integrate(dt);

            var shapes = Shapes(dt);
            var touching = new HashSet<long>();
            var entered = new List<(Collider2D, Collider2D, Rigidbody2D, Rigidbody2D)>();
            shapes.Sort((p, q) => Left(p).CompareTo(Left(q)));
            for (int i = 0; i < shapes.Count; i++)
            for (int j = i + 1; j < shapes.Count && Left(shapes[j]) <= Right(shapes[i]); j++)
            {
                Shape a = shapes[i], b = shapes[j];
                var d = b.center - a.center;
                float reach = a.radius + b.radius;
                bool now = Dot(d, d) <= reach * reach;
                if (!now && !Crossed(d, b.moved - a.moved, reach) || ReferenceEquals(a.body, b.body)) continue;
                var key = Key(a.collider, b.collider);
                if (IgnoredPairs.Contains(key) || IgnoredLayers[a.collider.gameObject.layer, b.collider.gameObject.layer]) continue;
                touching.Add(key);
                if (!_touching.Contains(key)) entered.Add((a.collider, b.collider, a.body, b.body));
                // Only the closing speed along the centre line is cancelled, with no bounce,
                // friction or push apart, unlike Unity's solver. With masses of 1, one body
                // closing at 4 on one at rest, both end at 2.
                if (now && !a.collider.isTrigger && !b.collider.isTrigger) Stop(a.body, b.body, d.normalized);
            }
            _touching = touching;

            // Only entering is reported; Unity also sends Stay and Exit messages.
            foreach (var (a, b, bodyA, bodyB) in entered)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Notify(a, bodyA, b, trigger);
                Notify(b, bodyB, a, trigger);
            }

            ParticleSystem.SendCollisions(shapes);
        }

        static float Left(Shape s) => s.center.x - s.radius - Math.Abs(s.moved.x);

        static float Right(Shape s) => s.center.x + s.radius + Math.Abs(s.moved.x);

        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        static bool Crossed(Vector2 end, Vector2 motion, float reach)
        {
            float m = Dot(motion, motion);
            if (m == 0f) return false;
            var start = end - motion;
            var closest = start + motion * Math.Clamp(-Dot(start, motion) / m, 0f, 1f);
            return Dot(closest, closest) <= reach * reach;
        }

        static void Notify(Collider2D self, Rigidbody2D body, Collider2D other, bool trigger)
        {
            // The Collision2D sent is built without arguments, so unlike Unity's it names neither
            // the other collider nor any contacts.
            foreach (var go in Targets(self.gameObject, body))
                if (trigger) Engine.SendToObject(go, "OnTriggerEnter2D", other, typeof(Collider2D));
                else Engine.SendToObject(go, "OnCollisionEnter2D", new Collision2D(), typeof(Collision2D));
        }

        internal static IEnumerable<GameObject> Targets(GameObject own, Rigidbody2D body)
        {
            yield return own;
            if (body != null && body.gameObject != own) yield return body.gameObject;
        }

        static void Stop(Rigidbody2D a, Rigidbody2D b, Vector2 normal)
        {
            float inverseA = a == null ? 0f : 1f / a.mass, inverseB = b == null ? 0f : 1f / b.mass;
            var relative = (b == null ? Vector2.zero : b.velocity) - (a == null ? Vector2.zero : a.velocity);
            float closing = Dot(relative, normal);
            if (closing >= 0f || inverseA + inverseB == 0f) return;
            float impulse = -closing / (inverseA + inverseB);
            if (a != null) a.velocity -= normal * (impulse * inverseA);
            if (b != null) b.velocity += normal * (impulse * inverseB);
        }

        internal static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            IgnoredPairs.Clear();
            Array.Clear(IgnoredLayers);
            _touching.Clear();
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => Engine.layers.TryGetValue(layerName, out var layer) ? layer : -1;

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }
}
