// Stand-in for the engine's colliders and 2D physics: colliders keep their shape and enabled flag;
// nothing is simulated, so overlap queries hit nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider { }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class CircleCollider2D : Collider2D { }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point) { return new Collider2D[0]; }
    }
}
