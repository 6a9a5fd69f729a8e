// Stand-in for Unity's physics and particle types (Collider2D, PolygonCollider2D, ParticleSystem): inert holders; nothing collides or emits.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Bounds bounds { get; set; }
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class ParticleSystem : Component
    {
        public float startDelay { get; set; }
        public int particleCount { get { return 0; } }

        public void Play() { }
        public void Clear() { }
    }
}
