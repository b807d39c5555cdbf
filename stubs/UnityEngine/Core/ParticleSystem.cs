// Stand-in for Unity (UnityEngine): ParticleSystem, no particles: Play/Stop and start values kept;
// with collision messages on, a playing system sends OnParticleCollision(its GameObject) once per
// play to each object whose collider lies within startSpeed x time since Play (up to startLifetime),
// from the first physics step after Play on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        internal static readonly List<ParticleSystem> all = new List<ParticleSystem>();
        readonly HashSet<GameObject> _reached = new HashSet<GameObject>();
        double _playTime;
        [SerializeField] bool _sendCollisionMessages;

        public ParticleSystem() => all.Add(this);

        public bool isPlaying { get; private set; }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        [field: SerializeField] public Color startColor { get; set; } = Color.white;
        [field: SerializeField] public float startSpeed { get; set; } = 5f;
        [field: SerializeField] public float startLifetime { get; set; } = 5f;

        public CollisionModule collision => new CollisionModule(this);

        public void Play()
        {
            if (isPlaying) return;
            isPlaying = true;
            _playTime = Time.timeDouble;
            _reached.Clear();
        }

        public void Stop() => isPlaying = false;

        internal override void EngineEnable()
        {
            if (playOnAwake) Play();
        }

        internal override void EngineDisable() => Stop();

        internal static void SendCollisions(List<Physics2D.Shape> shapes)
        {
            all.RemoveAll(p => p.destroyed);
            foreach (var ps in all.ToArray())
            {
                if (!ps.isPlaying || !ps._sendCollisionMessages || !ps.gameObject.activeInHierarchy) continue;
                // Reach grows with the time since Play and then holds. With startSpeed 5, reach is
                // 2 at 0.4 s after Play and stays at 25 from startLifetime 5 s on. Unity tests
                // each real particle instead.
                float reach = ps.startSpeed * (float)Math.Min(Time.timeDouble - ps._playTime, ps.startLifetime);
                if (reach <= 0) continue;
                Vector2 center = ps.transform.position;
                foreach (var s in shapes)
                {
                    if (Vector2.Distance(s.center, center) - s.radius > reach) continue;
                    foreach (var go in Physics2D.Targets(s.collider.gameObject, s.body))
                        if (ps._reached.Add(go)) Engine.SendToObject(go, "OnParticleCollision", ps.gameObject, typeof(GameObject));
                }
            }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem _system;

            internal CollisionModule(ParticleSystem system) => _system = system;

            public bool sendCollisionMessages
            {
                get => _system._sendCollisionMessages;
                set => _system._sendCollisionMessages = value;
            }
        }
    }
}
