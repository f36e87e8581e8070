// Stands in for the Unity engine's 2D physics: bodies moved by velocity and forces in fixed
// steps, and box colliders that report when they begin to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        internal Vector2 pendingForce;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force)
        {
            pendingForce += force;
        }
    }

    public class ConstantForce2D : Behaviour
    {
        public Vector2 force { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        internal Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed here; in Unity, Physics2D.gravity is public and can be changed.
        /// </summary>
        static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static void Simulate(float step, List<Component> live)
        {
            foreach (Rigidbody2D body in live.OfType<Rigidbody2D>())
            {
                Vector2 force = body.pendingForce;
                ConstantForce2D constantForce = body.GetComponent<ConstantForce2D>();
                if (constantForce != null && constantForce.live && constantForce.enabled)
                {
                    force += constantForce.force;
                }
                body.pendingForce = new Vector2(0f, 0f);
                Vector2 velocity = body.velocity + (force / body.mass + gravity * body.gravityScale) * step;
                body.velocity = velocity * (1f / (1f + body.drag * step));
                body.position += body.velocity * step;
            }

            List<BoxCollider2D> colliders = live.OfType<BoxCollider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB || !Overlap(a, b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Only enter messages and trigger stays are sent, and bodies are never pushed
                    // apart; Unity also resolves solid contacts and sends collision stays and all
                    // exits.
                    if (!touching.Contains((a, b)))
                    {
                        if (trigger)
                        {
                            Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                            Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                        }
                        else
                        {
                            Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                            Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                        }
                    }
                    else if (trigger)
                    {
                        Engine.SendToObject(a.gameObject, "OnTriggerStay2D", b);
                        Engine.SendToObject(b.gameObject, "OnTriggerStay2D", a);
                    }
                }
            }
            touching = now;
        }

        /// <summary>
        /// Boxes are treated as axis-aligned and sized only by offset and size; Unity's
        /// BoxCollider2D also follows the transform's rotation and scale.
        /// </summary>
        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 centreA = (Vector2)a.transform.position + a.offset;
            Vector2 centreB = (Vector2)b.transform.position + b.offset;
            return Mathf.Abs(centreA.x - centreB.x) < (a.size.x + b.size.x) / 2f
                && Mathf.Abs(centreA.y - centreB.y) < (a.size.y + b.size.y) / 2f;
        }
    }
}
