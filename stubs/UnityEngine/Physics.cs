// Stand-in for the Unity engine (not the engine itself): plain physics. Colliders are boxes on their
// transforms; raycasts and overlap tests use them; each physics step moves non-kinematic rigidbodies
// by their velocity and sends trigger and collision messages when two colliders start or stop
// overlapping (no collision response, no gravity).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        Vector3 Center => transform.TransformPoint(LocalCenter);

        Vector3 Half
        {
            get
            {
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale) * 0.5f;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }

        /// <summary>
        /// The world axis-aligned box around the collider.
        /// </summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Quaternion r = transform.rotation;
            Vector3 half = Half;
            Vector3 extent = Vector3.zero;
            Vector3[] axes = { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            for (int i = 0; i < 3; i++)
            {
                extent += new Vector3(Math.Abs(axes[i].x), Math.Abs(axes[i].y), Math.Abs(axes[i].z)) * half[i];
            }
            min = Center - extent;
            max = Center + extent;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds(out Vector3 min, out Vector3 max);
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }

        internal Vector3 ClosestPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 local = Quaternion.Inverse(r) * (position - Center);
            Vector3 half = Half;
            return Center + r * new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
        }

        /// <summary>
        /// A ray that starts inside the box does not hit it, as in Unity.
        /// </summary>
        internal bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Quaternion r = transform.rotation;
            Quaternion inverse = Quaternion.Inverse(r);
            Vector3 o = inverse * (origin - Center);
            Vector3 d = inverse * direction;
            Vector3 half = Half;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(o[i]) > half[i]) inside = false;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > half[i]) enter = float.PositiveInfinity;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter)
                {
                    enter = t1;
                    axis = i;
                }
                exit = Math.Min(exit, t2);
            }
            distance = enter;
            normal = Vector3.zero;
            if (inside || axis < 0 || enter > exit || enter < 0f) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            normal = r * n;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// The controller's capsule is treated as a box twice the radius wide and height tall, so
        /// its corners reach further than the rounded ends of Unity's capsule.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(radius * 2f, height, radius * 2f);

        /// <summary>
        /// The motion is applied in full, with no check against colliders, and nothing is returned.
        /// Unity's Move stops and slides along colliders, keeps to slopeLimit and stepOffset, and
        /// returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        /// <summary>
        /// The stand-in does not spin bodies, so only the force itself is applied.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        /// <summary>
        /// Pushes away from the explosion (moved down by upwardsModifier), falling off linearly to
        /// nothing at the radius, measured to the closest point of the body's collider.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Collider collider = GetComponent<Collider>();
            float distance = Vector3.Distance(collider != null ? collider.ClosestPoint(explosionPosition) : transform.position, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            AddForce(direction * explosionForce * falloff, mode);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    /// <summary>
    /// Only the other collider and the contacts are set here. Unity's Collision also gives
    /// gameObject, rigidbody, transform and relativeVelocity, and its ContactPoint also gives
    /// thisCollider, otherCollider and separation.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;

        /// <summary>
        /// The rigidbody's transform when the collider has one, else the collider's, as in Unity.
        /// </summary>
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders() => Scene.ActiveComponents().OfType<Collider>().Where(c => c.enabled).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders())
            {
                if (c.Raycast(origin, dir, out float distance, out Vector3 normal) && distance <= maxDistance && distance < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Plain: the capsule is cast as two rays, from its two end points.
        /// </summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            bool hit1 = Raycast(point1, direction, out RaycastHit first, maxDistance + radius);
            bool hit2 = Raycast(point2, direction, out RaycastHit second, maxDistance + radius);
            hitInfo = hit1 && (!hit2 || first.distance <= second.distance) ? first : second;
            hitInfo.distance = Math.Max(0f, hitInfo.distance - radius);
            return hit1 || hit2;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        static bool Moves(Collider c, Rigidbody body) => body != null || c is CharacterController;

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Scene.ActiveComponents().OfType<Rigidbody>())
            {
                // Velocities are only read here, so bodies never fall or stop. Unity applies
                // gravity to rigidbodies with useGravity, which is on by default, and pushes
                // overlapping solid colliders apart.
                if (!body.isKinematic) body.transform.position += body.velocity * dt;
            }

            Collider[] colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool reported = trigger ? Moves(a, ra) || Moves(b, rb) : (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    if (!reported || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    if (trigger)
                    {
                        a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                        b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        a.SendMessage("OnCollisionEnter", Contact(a, b), SendMessageOptions.DontRequireReceiver);
                        b.SendMessage("OnCollisionEnter", Contact(b, a), SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            foreach ((Collider a, Collider b) in contacts)
            {
                // Only trigger pairs get an exit message, and no Stay message is ever sent. Unity
                // also sends OnCollisionExit when solid colliders part, and sends OnTriggerStay
                // and OnCollisionStay each physics step while they touch.
                if (now.Contains((a, b)) || !(a.isTrigger || b.isTrigger) || a.destroyed || b.destroyed) continue;
                a.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
                b.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
            }
            contacts = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Bounds(out Vector3 minA, out Vector3 maxA);
            b.Bounds(out Vector3 minB, out Vector3 maxB);
            for (int i = 0; i < 3; i++)
            {
                if (minA[i] >= maxB[i] || minB[i] >= maxA[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// The collision as self sees it: the contact at the middle of the overlap, its normal along
        /// the axis of least overlap, pointing from the other collider toward self.
        /// </summary>
        static Collision Contact(Collider self, Collider other)
        {
            self.Bounds(out Vector3 minA, out Vector3 maxA);
            other.Bounds(out Vector3 minB, out Vector3 maxB);
            Vector3 point = Vector3.zero, normal = Vector3.zero;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float low = Math.Max(minA[i], minB[i]), high = Math.Min(maxA[i], maxB[i]);
                point[i] = (low + high) * 0.5f;
                if (high - low < least)
                {
                    least = high - low;
                    normal = Vector3.zero;
                    normal[i] = minA[i] + maxA[i] > minB[i] + maxB[i] ? 1f : -1f;
                }
            }
            return new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
        }
    }
}
