// Stand-in for Unity's physics, plainly: rigidbodies integrated each fixed step, axis-aligned box colliders
// pushed apart along the least overlap, collision and trigger messages, and slab casts. Written for this
// project from Unity's documented behaviour, not from Unity's or PhysX's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every mode, Impulse and VelocityChange included, goes into an angular acceleration that
    /// integrate multiplies by dt, and Force divides by mass rather than by an inertia tensor.
    /// Unity changes the angular velocity at once for the impulse modes.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public sealed class Rigidbody : Component
    {
        public float mass = 1f, drag = 0f, maxAngularVelocity = 7f;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity, angularVelocity;
        Vector3 acceleration, velocityChange, angularAcceleration;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// This sets the position at once, for kinematic and non-kinematic bodies alike. Unity
        /// moves the body at the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / mass; break;
                default: velocityChange += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) =>
            angularAcceleration += transform.rotation * (mode == ForceMode.Force ? torque / mass : torque);

        internal void integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += velocityChange + acceleration * dt + (useGravity ? Physics.gravity * dt : Vector3.zero);
                velocity *= Mathf.Clamp01(1f - drag * dt);
                transform.position += velocity * dt;
                angularVelocity += angularAcceleration * dt;
                if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
                if (angularVelocity.sqrMagnitude > 0f)
                    transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
            acceleration = velocityChange = angularAcceleration = Vector3.zero;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger, enabled = true;
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb && rb) return rb;
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Bounds b = bounds;
            if (Physics.inside(ray.origin, b) || !Physics.slab(ray, b, out float t) || t > maxDistance) return false;
            hit = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = this };
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                // The box ignores the transform's rotation and stays axis-aligned, while Unity's
                // BoxCollider turns with its transform.
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public GameObject gameObject => collider.gameObject;
        public Collider collider;
        public ContactPoint[] contacts;
        public Vector3 impulse;
    }

    public static class LayerMask
    {
        static string[] layers;
        /// <summary>Reads the project's layer names from ProjectSettings/TagManager.asset beside the program.</summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
                layers = File.ReadAllLines(path).SkipWhile(l => l.Trim() != "layers:").Skip(1)
                    .TakeWhile(l => l.TrimStart().StartsWith("-")).Select(l => l.Trim().Substring(1).Trim()).ToArray();
            }
            return Array.IndexOf(layers, layerName);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static Dictionary<(Collider, Collider), Collision> touching = new Dictionary<(Collider, Collider), Collision>();
        static HashSet<(Collider, Collider)> triggering = new HashSet<(Collider, Collider)>();

        internal static void reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            touching.Clear();
            triggering.Clear();
        }

        static Collider[] colliders() => Engine.liveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
            .OfType<Collider>().Where(c => c.enabled && !c.destroyed).ToArray();

        internal static bool inside(Vector3 p, Bounds b) =>
            p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y && p.z > b.min.z && p.z < b.max.z;

        internal static bool slab(Ray ray, Bounds b, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                float min = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                float max = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            if (far < 0f) return false;
            distance = Math.Max(near, 0f);
            return true;
        }

        /// <summary>Each collider's box grown by the radius; one that the sphere starts in is skipped.</summary>
        public static bool SphereCast(Ray ray, float radius, float maxDistance)
        {
            // Triggers are always skipped, and each box is grown by the radius on every axis, so
            // corners reach farther than a sphere would. Unity casts a true sphere, which by
            // default can hit triggers.
            foreach (Collider c in colliders().Where(c => !c.isTrigger))
            {
                Bounds b = c.bounds;
                b.size += Vector3.one * (2f * radius);
                if (!inside(ray.origin, b) && slab(ray, b, out float t) && t <= maxDistance) return true;
            }
            return false;
        }

        /// <summary>The overlap of two boxes: the push that moves a out of b along the shortest axis.</summary>
        static bool overlap(Bounds a, Bounds b, out Vector3 push, out Vector3 point)
        {
            Vector3 lo = new Vector3(Math.Max(a.min.x, b.min.x), Math.Max(a.min.y, b.min.y), Math.Max(a.min.z, b.min.z));
            Vector3 hi = new Vector3(Math.Min(a.max.x, b.max.x), Math.Min(a.max.y, b.max.y), Math.Min(a.max.z, b.max.z));
            Vector3 depth = hi - lo;
            point = (lo + hi) * 0.5f;
            push = Vector3.zero;
            if (depth.x <= 0f || depth.y <= 0f || depth.z <= 0f) return false;
            Vector3 d = a.center - b.center;
            // A shallow overlap from above is a floor, as a rounded foot would slide onto it.
            if (d.y > 0f && depth.y < 0.05f) push = new Vector3(0, depth.y, 0);
            else if (depth.x <= depth.y && depth.x <= depth.z) push = new Vector3(d.x >= 0 ? depth.x : -depth.x, 0, 0);
            else if (depth.y <= depth.z) push = new Vector3(0, d.y >= 0 ? depth.y : -depth.y, 0);
            else push = new Vector3(0, 0, d.z >= 0 ? depth.z : -depth.z);
            return true;
        }

        static Collision collision(Collider receiver, Collider other, Vector3 point, Vector3 normal, Vector3 impulse) => new Collision
        {
            collider = other,
            impulse = impulse,
            contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = receiver, otherCollider = other } }
        };

        internal static void step(float dt)
        {
            Rigidbody[] bodies = Engine.liveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToArray();
            foreach (Rigidbody rb in bodies) rb.integrate(dt);

            Collider[] all = colliders();
            var nowTouching = new Dictionary<(Collider, Collider), Collision>();
            foreach (Rigidbody rb in bodies.Where(rb => !rb.isKinematic))
                foreach (Collider a in all.Where(c => !c.isTrigger && c.attachedRigidbody == rb))
                    foreach (Collider b in all.Where(c => !c.isTrigger && c.attachedRigidbody != rb))
                    {
                        if (!overlap(a.bounds, b.bounds, out Vector3 push, out Vector3 point)) continue;
                        rb.transform.position += push;
                        Vector3 normal = push.normalized;
                        float into = Vector3.Dot(rb.velocity, normal);
                        Vector3 impulse = Vector3.zero;
                        if (into < 0f)
                        {
                            // Only the velocity into the surface is removed, with no friction or
                            // bounce, whereas Unity applies the physic material's friction.
                            rb.velocity -= normal * into;
                            impulse = -normal * into * rb.mass;
                        }
                        if (!nowTouching.ContainsKey((b, a))) nowTouching[(a, b)] = collision(a, b, point, normal, impulse);
                    }

            var previous = touching;
            touching = nowTouching;
            foreach (var pair in nowTouching)
            {
                (Collider a, Collider b) = pair.Key;
                Collision c = pair.Value;
                string message = previous.ContainsKey((a, b)) || previous.ContainsKey((b, a)) ? "OnCollisionStay" : "OnCollisionEnter";
                if (a) Engine.SendToObject(a.gameObject, message, c);
                if (b) Engine.SendToObject(b.gameObject, message, collision(b, a, c.contacts[0].point, -c.contacts[0].normal, -c.impulse));
            }
            foreach (var pair in previous)
            {
                (Collider a, Collider b) = pair.Key;
                if (nowTouching.ContainsKey((a, b)) || nowTouching.ContainsKey((b, a))) continue;
                Collision c = pair.Value;
                if (a) Engine.SendToObject(a.gameObject, "OnCollisionExit", c);
                if (b) Engine.SendToObject(b.gameObject, "OnCollisionExit", collision(b, a, c.contacts[0].point, -c.contacts[0].normal, -c.impulse));
            }

            all = colliders();
            var nowTriggering = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((!a.isTrigger && !b.isTrigger) || (ra == null && rb == null) || ra == rb) continue;
                    if (overlap(a.bounds, b.bounds, out _, out _)) nowTriggering.Add((a, b));
                }
            var before = triggering;
            triggering = nowTriggering;
            // No OnTriggerStay is ever sent, unlike Unity, which sends it each physics step while
            // the pair overlaps.
            foreach ((Collider a, Collider b) in nowTriggering)
                if (!before.Contains((a, b)))
                {
                    if (a && b) Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                    if (a && b) Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
                }
            foreach ((Collider a, Collider b) in before)
                if (!nowTriggering.Contains((a, b)) && a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerExit", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerExit", a);
                }
        }
    }
}
