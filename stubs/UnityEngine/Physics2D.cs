// Stand-in for the Unity engine's 2D physics, only the part the scripts need: on the frame that two
// colliders start to overlap, one of them a trigger, both objects get OnTriggerEnter2D with the
// other's collider. A collider is the box around its transform's position (a circle's square),
// unscaled. Nothing moves bodies and nothing collides.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Physics2DTriggers
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Run once a frame by the frame loop.</summary>
        internal static void Step()
        {
            var colliders = EngineLoop.SceneObjects().SelectMany(go => go.components.OfType<Collider2D>())
                .Where(c => c.awoken && c.isActiveAndEnabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (!(pair.Item1.isTrigger || pair.Item2.isTrigger) || !Overlap(pair.Item1, pair.Item2)) continue;
                    now.Add(pair);
                    if (!touching.Contains(pair)) entered.Add(pair);
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                Tell(a.gameObject, b);
                Tell(b.gameObject, a);
            }
        }

        private static void Tell(GameObject go, Collider2D other)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
                if (b.awoken && b.isActiveAndEnabled) EngineLoop.Send(b, "OnTriggerEnter2D", other);
        }

        private static Vector2 Extents(Collider2D c) =>
            c is BoxCollider2D box ? box.size / 2 : c is CircleCollider2D circle ? new Vector2(circle.radius, circle.radius) : Vector2.zero;

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 distance = a.transform.position - b.transform.position;
            Vector2 reach = Extents(a) + Extents(b);
            return Mathf.Abs(distance.x) < reach.x && Mathf.Abs(distance.y) < reach.y;
        }
    }
}
