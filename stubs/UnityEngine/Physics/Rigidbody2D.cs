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

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        RigidbodyType2D type = RigidbodyType2D.Dynamic;
        RigidbodyConstraints2D frozen;
        [NonSerialized] Vector2 force;          // pending until the next step; a copy does not inherit it

        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static) velocity = Vector2.zero;
            }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return frozen; }
            set { frozen = value; ApplyConstraints(); }
        }

        // Force is gathered and applied at the next physics step (a mass of 1).
        public void AddForce(Vector2 force)
        {
            if (type == RigidbodyType2D.Dynamic) this.force += force;
        }

        void ApplyConstraints()
        {
            if ((frozen & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
            if ((frozen & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
        }

        internal void Step(float dt)
        {
            Vector2 pushed = force;
            force = Vector2.zero;
            if (type == RigidbodyType2D.Static) return;

            if (type == RigidbodyType2D.Dynamic)
                velocity += (Physics2D.gravity * gravityScale + pushed) * dt;
            // FreezeRotation changes nothing here, because this stub never turns a body. In Unity,
            // bodies rotate and that flag stops them.
            ApplyConstraints();

            transform.position += new Vector3(velocity.x * dt, velocity.y * dt, 0);
        }
    }
}
