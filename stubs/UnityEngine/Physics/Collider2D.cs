// Stand-in for UnityEngine's 2D colliders and the records physics hands out (Collider2D, BoxCollider2D, Collision2D,
// RaycastHit2D, LayerMask), written for Carbon's scripts; not Unity's code. Shapes are axis-aligned: rotation is ignored.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        // The first Rigidbody2D on this object or one of its parents.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // World-space box around the shape: transform position + offset, scaled by lossyScale.
        internal abstract void GetBox(out Vector2 min, out Vector2 max);

        internal void Place(Vector2 halfSize, out Vector2 min, out Vector2 max)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            var centre = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            var half = new Vector2(Math.Abs(halfSize.x * s.x), Math.Abs(halfSize.y * s.y));
            min = centre - half;
            max = centre + half;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void GetBox(out Vector2 min, out Vector2 max) { Place(size / 2f, out min, out max); }
    }

    // What a collider's scripts get in OnCollision*2D: the other side of the contact.
    public class Collision2D
    {
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody { get; }
        public Rigidbody2D otherRigidbody { get; }

        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody, Collider2D otherCollider, Rigidbody2D otherRigidbody)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.otherCollider = otherCollider;
            this.otherRigidbody = otherRigidbody;
        }

        // The other side's body object when it has one, else its collider's object.
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;

        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody2D body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int value) { return new LayerMask { mask = value }; }
    }
}
