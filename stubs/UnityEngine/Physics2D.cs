// Stand-in for the engine's API, written for this project: colliders as boxes, contacts reported by the host,
// bodies that hold values only. No physics simulation.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool isTrigger;
        // A box of this size, centred on the object.
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public static class Physics2D
    {
        // The first active collider on a layer in the mask whose box the circle touches, else null.
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.GetComponents<Collider2D>())
                .FirstOrDefault(c => Touches(c, point, radius));

        static bool Touches(Collider2D box, Vector2 point, float radius)
        {
            Vector2 centre = box.transform.position;
            float dx = Mathf.Max(Mathf.Abs(point.x - centre.x) - box.size.x / 2, 0f);
            float dy = Mathf.Max(Mathf.Abs(point.y - centre.y) - box.size.y / 2, 0f);
            return dx * dx + dy * dy <= radius * radius;
        }
    }
}
