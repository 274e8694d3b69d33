// Stand-in of Unity's 2D physics as the game queries it: a point query; RaycastNonAlloc hits the enabled BoxCollider2D
// of active objects whose world rectangle (transform.position ± size/2) holds the origin and whose layer is in the mask,
// in scene hierarchy order (the direction is not followed: the game casts with Vector2.zero).
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            int count = 0;
            foreach (GameObject go in Runtime.ActiveObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (BoxCollider2D box in go.components.OfType<BoxCollider2D>())
                {
                    Vector3 p = box.transform.position;
                    if (count < results.Length && box.enabled && !box.destroyed
                        && System.Math.Abs(origin.x - p.x) <= box.size.x / 2f && System.Math.Abs(origin.y - p.y) <= box.size.y / 2f)
                        results[count++] = new RaycastHit2D { collider = box };
                }
            }
            return count;
        }
    }
}
