// Stand-in for Unity (UnityEngine): Rigidbody2D, integrated in each fixed step (no gravity, no rotation), and ForceMode2D.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public sealed class Rigidbody2D : Component
    {
        Vector2 _force, _impulse;

        public Rigidbody2D() => Physics2D.bodies.Add(this);

        [field: SerializeField] public Vector2 velocity { get; set; }
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public float angularDrag { get; set; } = 0.05f;
        [field: SerializeField] public float mass { get; set; } = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) _impulse += force;
            else _force += force;
        }

        internal void Integrate(float dt)
        {
            var v = velocity + (_force * dt + _impulse) * (1f / mass);
            _force = _impulse = Vector2.zero;
            velocity = v * (1f / (1f + dt * drag));
            transform.position += (Vector3)(velocity * dt);
        }
    }
}
