// Stand-in for UnityEngine's Rigidbody2D and its enums, written for Carbon's scripts; not Unity's code.
// A body integrates its velocity (plus gravity and forces when dynamic) in Physics2D.Simulate, which only pushes a
// dynamic body back out of a solid that is not dynamic.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeRotation = 4,
        FreezeAll = FreezePosition | FreezeRotation
    }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;

        RigidbodyType2D type = RigidbodyType2D.Dynamic;
        RigidbodyConstraints2D frozen;
        [NonSerialized] Vector2 force;          // pending until the next step; a copy does not inherit it
        [NonSerialized] Vector2? moveTarget;

        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static) { velocity = Vector2.zero; angularVelocity = 0f; }
            }
        }

        public bool isKinematic
        {
            get { return type == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return frozen; }
            set { frozen = value; ApplyConstraints(); }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Force is gathered and applied at the next physics step; an impulse changes the velocity at once.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (type != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        // The body goes there during the next physics step (instead of following its velocity).
        public void MovePosition(Vector2 position)
        {
            moveTarget = position;
        }

        void ApplyConstraints()
        {
            if ((frozen & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
            if ((frozen & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
            if ((frozen & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0f;
        }

        internal void Step(float dt)
        {
            Vector2 pushed = force;
            Vector2? target = moveTarget;
            force = Vector2.zero;
            moveTarget = null;
            if (!simulated || type == RigidbodyType2D.Static) return;

            if (type == RigidbodyType2D.Dynamic)
                velocity += (Physics2D.gravity * gravityScale + pushed / mass) * dt;
            ApplyConstraints();

            Vector3 p = transform.position;
            Vector2 next = target ?? new Vector2(p.x + velocity.x * dt, p.y + velocity.y * dt);
            if ((frozen & RigidbodyConstraints2D.FreezePositionX) == 0) p.x = next.x;
            if ((frozen & RigidbodyConstraints2D.FreezePositionY) == 0) p.y = next.y;
            transform.position = p;

            if (angularVelocity != 0f)
            {
                Vector3 e = transform.eulerAngles;
                e.z += angularVelocity * dt;
                transform.eulerAngles = e;
            }
        }
    }
}
