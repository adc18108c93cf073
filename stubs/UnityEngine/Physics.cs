// A stand-in for the Unity engine, made only so that the scripts of src/ build and run:
// plain 2D physics with axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D
    {
        None, FreezeRotation
    }

    public enum ForceMode2D
    {
        Force
    }

    /// <summary>Position and rotation live on the transform; rotation is an unwrapped angle in degrees.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;
        float angle;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Reads back as it was set, unless the transform was turned since.</summary>
        public float rotation
        {
            get
            {
                float turned = transform.rotation.zAngle;
                if (Math.Abs(Math.IEEERemainder(turned - angle, 360)) > 0.01)
                    angle = turned;
                return angle;
            }
            set
            {
                angle = value;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, value));
            }
        }

        /// <summary>With a mass of 1, the force changes the velocity over the next step.</summary>
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            force += f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box around the transform's position; rotation and scale are ignored.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal Vector2 center => (Vector2)transform.position + offset;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal, point;
        public Collider2D collider;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        const float contactGap = 0.01f;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(), overlappingTriggers = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The nearest box on a layer of the mask that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (BoxCollider2D box in Host.Live<BoxCollider2D>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float tMin = 0, tMax = distance;
                for (int axis = 0; axis < 2 && tMin <= tMax; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, dir = axis == 0 ? d.x : d.y;
                    float c = axis == 0 ? box.center.x : box.center.y, half = (axis == 0 ? box.size.x : box.size.y) / 2;
                    if (Math.Abs(dir) < 1e-9f)
                    {
                        if (Math.Abs(o - c) > half) tMin = float.MaxValue;
                        continue;
                    }
                    float t1 = (c - half - o) / dir, t2 = (c + half - o) / dir;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                }
                if (tMin <= tMax && tMin < nearest)
                {
                    nearest = tMin;
                    hit.transform = box.transform;
                }
            }
            return hit;
        }

        static Rigidbody2D BodyOf(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
            return null;
        }

        static bool Dynamic(Rigidbody2D rb) => rb != null && !rb.isKinematic;

        /// <summary>
        /// Moves the bodies, pushes dynamic bodies out of solid boxes along the smaller overlap and
        /// sends the collision and trigger messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Host.Live<Rigidbody2D>())
            {
                if (!rb.isKinematic)
                    rb.velocity += (gravity * rb.gravityScale + rb.force) * dt;
                rb.force = Vector2.zero;
                rb.position += rb.velocity * dt;
                if (rb.constraints != RigidbodyConstraints2D.FreezeRotation)
                    rb.rotation += rb.angularVelocity * dt;
            }

            List<BoxCollider2D> boxes = Host.Live<BoxCollider2D>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Rigidbody2D rbA = BodyOf(a), rbB = BodyOf(b);
                    if (rbA == rbB || a.gameObject.pendingDestroy || b.gameObject.pendingDestroy) continue;
                    Vector2 dist = a.center - b.center;
                    float overlapX = (a.size.x + b.size.x) / 2 - Math.Abs(dist.x);
                    float overlapY = (a.size.y + b.size.y) / 2 - Math.Abs(dist.y);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (overlapX <= 0 || overlapY <= 0)
                            overlappingTriggers.Remove((a, b));
                        else if (overlappingTriggers.Add((a, b)))
                        {
                            a.gameObject.SendMessage("OnTriggerEnter2D", b);
                            b.gameObject.SendMessage("OnTriggerEnter2D", a);
                        }
                        continue;
                    }
                    if (overlapX < -contactGap || overlapY < -contactGap || !(Dynamic(rbA) || Dynamic(rbB)))
                    {
                        touching.Remove((a, b));
                        continue;
                    }
                    Vector2 normal = overlapX < overlapY ? new Vector2(Math.Sign(dist.x), 0) : new Vector2(0, Math.Sign(dist.y));
                    float depth = Math.Min(overlapX, overlapY);
                    if (depth > 0)
                    {
                        float share = Dynamic(rbA) && Dynamic(rbB) ? 0.5f : 1;
                        Separate(rbA, normal, depth * share);
                        Separate(rbB, normal * -1, depth * share);
                    }
                    Vector2 point = new Vector2(Middle(a.center.x, a.size.x, b.center.x, b.size.x), Middle(a.center.y, a.size.y, b.center.y, b.size.y));
                    string message = touching.Add((a, b)) ? "OnCollisionEnter2D" : "OnCollisionStay2D";
                    a.gameObject.SendMessage(message, new Collision2D { contacts = new[] { new ContactPoint2D { normal = normal, point = point, collider = b } } });
                    b.gameObject.SendMessage(message, new Collision2D { contacts = new[] { new ContactPoint2D { normal = normal * -1, point = point, collider = a } } });
                }
            }
        }

        /// <summary>The middle of where two spans along one axis meet.</summary>
        static float Middle(float centerA, float sizeA, float centerB, float sizeB)
        {
            float low = Math.Max(centerA - sizeA / 2, centerB - sizeB / 2), high = Math.Min(centerA + sizeA / 2, centerB + sizeB / 2);
            return (low + high) / 2;
        }

        /// <summary>Moves a dynamic body out along the normal and takes away its speed into the surface.</summary>
        static void Separate(Rigidbody2D rb, Vector2 normal, float depth)
        {
            if (!Dynamic(rb)) return;
            rb.position += normal * depth;
            float into = Vector3.Dot(rb.velocity, normal);
            if (into < 0)
                rb.velocity -= normal * into;
        }
    }
}
