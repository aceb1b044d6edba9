// Stand-in for UnityEngine's Physics2D (queries, the layer-collision matrix and a plain step that moves bodies and sends
// trigger/collision messages, pushing a dynamic body out of solid ground), written for Carbon's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);
        public static Vector2 gravity { get; set; } = defaultGravity;

        static readonly bool[,] ignored = new bool[32, 32];
        static List<Contact> contacts = new List<Contact>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if ((uint)layer1 > 31 || (uint)layer2 > 31) throw new ArgumentOutOfRangeException("layer1/layer2", "Layers must be 0 to 31.");
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        // ---- queries: every enabled collider in the world whose layer is in the mask, triggers included ----

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).FirstOrDefault(c => TouchesCircle(c, point, radius));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => TouchesCircle(c, point, radius)).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask).ToArray();
        }

        // The box (angle ignored) swept from origin; a box already overlapping a collider hits it at distance 0.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var half = new Vector2(Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f);
            return Cast(origin, half, direction, distance, layerMask).FirstOrDefault();
        }

        static bool InWorld(Collider2D c) { return c.enabled; }

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Driver.Live<Collider2D>().Where(c => InWorld(c) && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        static bool TouchesCircle(Collider2D c, Vector2 p, float radius)
        {
            c.GetBox(out Vector2 min, out Vector2 max);
            float dx = p.x - Math.Clamp(p.x, min.x, max.x), dy = p.y - Math.Clamp(p.y, min.y, max.y);
            return dx * dx + dy * dy <= radius * radius;
        }

        // Sweeps a box of the given half size (zero for a ray) from origin: every collider met within distance, nearest first.
        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                c.GetBox(out Vector2 min, out Vector2 max);
                if (Sweep(origin, d, distance, min - half, max + half, out float t, out Vector2 normal))
                    hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + d * t, normal = normal });
            }
            return hits.OrderBy(h => h.distance);
        }

        // Ray against an axis-aligned box (slab test). Starting inside counts as a hit at distance 0.
        static bool Sweep(Vector2 o, Vector2 d, float maxDistance, Vector2 min, Vector2 max, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -d;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) return true;
            if (!Slab(o.x, d.x, min.x, max.x, out float x0, out float x1) || !Slab(o.y, d.y, min.y, max.y, out float y0, out float y1))
                return false;
            float enter = Math.Max(x0, y0), exit = Math.Min(x1, y1);
            if (enter > exit || enter < 0f || enter > maxDistance) return false;
            t = enter;
            normal = x0 > y0 ? new Vector2(-Math.Sign(d.x), 0f) : new Vector2(0f, -Math.Sign(d.y));
            return true;
        }

        static bool Slab(float o, float d, float lo, float hi, out float enter, out float exit)
        {
            if (d == 0f)
            {
                enter = float.NegativeInfinity;
                exit = float.PositiveInfinity;
                return o >= lo && o <= hi;
            }
            float a = (lo - o) / d, b = (hi - o) / d;
            enter = Math.Min(a, b);
            exit = Math.Max(a, b);
            return true;
        }

        // ---- the step (called by the driver each fixed step, after the scripts' FixedUpdate) ----

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Driver.Live<Rigidbody2D>().ToList()) body.Step(dt);

            List<Collider2D> live = Driver.Live<Collider2D>().Where(InWorld).ToList();
            var now = new List<Contact>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Triggers need a moving body on one side, collisions a dynamic one.
                    bool wakes = trigger ? Moves(ra) || Moves(rb) : IsDynamic(ra) || IsDynamic(rb);
                    if (!wakes || ignored[a.gameObject.layer, b.gameObject.layer] || !Overlap(a, b)) continue;
                    now.Add(new Contact(a, ra, b, rb, trigger));
                }

            foreach (Contact c in now) c.Separate();

            var before = new HashSet<(int, int, bool)>(contacts.Select(c => c.Key));
            var after = new HashSet<(int, int, bool)>(now.Select(c => c.Key));
            List<Contact> previous = contacts;
            contacts = now;
            foreach (Contact c in now.ToArray())
                if (contacts.Contains(c)) c.Send(before.Contains(c.Key) ? "Stay" : "Enter");
            foreach (Contact c in previous)
                if (!after.Contains(c.Key)) c.Send("Exit");
        }

        // A collider disabled, or on an object deactivated, ends its contacts at once with the Exit message to both
        // sides, its own inactive side too (Unity's callbacksOnDisable, on by default).
        internal static void EndContacts(Collider2D collider)
        {
            foreach (Contact c in contacts.ToArray())
                if (c.Has(collider) && contacts.Remove(c)) c.Send("Exit", true);
        }

        static bool Moves(Rigidbody2D body) { return body != null && body.bodyType != RigidbodyType2D.Static; }
        static bool IsDynamic(Rigidbody2D body) { return body != null && body.bodyType == RigidbodyType2D.Dynamic; }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            a.GetBox(out Vector2 amin, out Vector2 amax);
            b.GetBox(out Vector2 bmin, out Vector2 bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
        }

        // The driver's Reset clears the layer matrix, the remembered contacts and gravity.
        internal static void Reset()
        {
            Array.Clear(ignored);
            contacts.Clear();
            gravity = defaultGravity;
        }

        sealed class Contact
        {
            readonly Collider2D a, b;
            readonly Rigidbody2D ra, rb;
            readonly bool trigger;

            public Contact(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb, bool trigger)
            {
                this.a = a; this.ra = ra; this.b = b; this.rb = rb; this.trigger = trigger;
            }

            public (int, int, bool) Key => (a.GetInstanceID(), b.GetInstanceID(), trigger);

            public bool Has(Collider2D collider) { return a == (object)collider || b == (object)collider; }

            // The only collision response: a dynamic body is pushed out of a solid that is not dynamic (the ground, a
            // wall) along the shallowest side, and stops moving into it, so that characters can stand and run.
            public void Separate()
            {
                if (trigger || IsDynamic(ra) == IsDynamic(rb)) return;
                Collider2D mover = IsDynamic(ra) ? a : b, solid = mover == a ? b : a;
                Rigidbody2D body = mover == a ? ra : rb;
                mover.GetBox(out Vector2 amin, out Vector2 amax);
                solid.GetBox(out Vector2 bmin, out Vector2 bmax);
                float left = amax.x - bmin.x, right = bmax.x - amin.x, down = amax.y - bmin.y, up = bmax.y - amin.y;
                float least = Math.Min(Math.Min(left, right), Math.Min(down, up));
                Vector3 p = body.transform.position;
                if (least == up) { p.y += up; if (body.velocity.y < 0) body.velocity.y = 0; }
                else if (least == down) { p.y -= down; if (body.velocity.y > 0) body.velocity.y = 0; }
                else if (least == left) { p.x -= left; if (body.velocity.x > 0) body.velocity.x = 0; }
                else { p.x += right; if (body.velocity.x < 0) body.velocity.x = 0; }
                body.transform.position = p;
            }

            public void Send(string phase, bool evenInactive = false)
            {
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
                Tell(a, ra, b, rb, message, evenInactive);
                Tell(b, rb, a, ra, message, evenInactive);
            }

            // Each side hears about the other, on the collider's object and on its body's object when that differs.
            void Tell(Collider2D self, Rigidbody2D selfBody, Collider2D other, Rigidbody2D otherBody, string message, bool evenInactive)
            {
                object arg = trigger ? other : new Collision2D(other, otherBody, self, selfBody);
                GameObject go = self.gameObject;
                go.Dispatch(message, arg, evenInactive);
                if (!(selfBody is null) && !ReferenceEquals(selfBody.gameObject, go)) selfBody.gameObject.Dispatch(message, arg, evenInactive);
            }
        }
    }
}

namespace UnityEngine
{
    // Only the 3D gravity is read (ArenaProjectileLauncher's lob).
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }
}
