// Stand-in for the Unity engine's physics module (UnityEngine.PhysicsModule): sphere and axis-aligned box
// colliders, queries, rigidbodies that fall and move by their velocity, contact messages, and a
// CharacterController that stands on the ground plane y = 0. A non-kinematic body that reaches that plane
// stops there. No solver: bodies pass through each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Serializable]
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static string LayerToName(int layer) => EngineHost.Layers[layer] ?? "";
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(n => Array.IndexOf(EngineHost.Layers, n)).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The world shape: a sphere (center, radius) or, when radius is negative, a box.</summary>
        internal abstract (Vector3 center, float radius, Bounds box) Shape(float inflate);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override (Vector3, float, Bounds) Shape(float inflate)
        {
            var s = transform.lossyScale;
            var scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return (transform.TransformPoint(center), radius * scale + inflate, default);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3, float, Bounds) Shape(float inflate)
        {
            var s = Vector3.Scale(size, transform.lossyScale);
            var extents = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f + Vector3.one * inflate;
            return (default, -1f, new Bounds(transform.TransformPoint(center), extents * 2f));
        }
    }

    /// <summary>An upright box of its radius and height, standing on its transform's position.</summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        /// <summary>
        /// Returns nothing; Unity's Move returns CollisionFlags and is blocked by other colliders,
        /// not just by the ground plane.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var target = transform.position + motion;
            isGrounded = target.y <= 0f;
            if (isGrounded) target.y = 0f;
            velocity = Time.deltaTime > 0f ? (target - transform.position) / Time.deltaTime : Vector3.zero;
            transform.position = target;
        }

        internal override (Vector3, float, Bounds) Shape(float inflate) =>
            (default, -1f, new Bounds(transform.position + Vector3.up * (height * 0.5f),
                new Vector3(radius * 2f, height, radius * 2f) + Vector3.one * (inflate * 2f)));
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity, angularVelocity;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public float mass = 1f;

        /// <summary>
        /// Changes linearVelocity at once, scaled by Time.deltaTime; Unity gathers forces and
        /// applies them in the next physics step over its fixed timestep.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.deltaTime;
            linearVelocity += force;
        }

        /// <summary>A force away from the explosion that falls off linearly to nothing at its radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            var falloff = explosionRadius > 0f ? 1f - Mathf.Clamp01(away.magnitude / explosionRadius) : 1f;
            AddForce(away.normalized * (explosionForce * falloff));
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly HashSet<(Collider, Collider)> Contacts = new HashSet<(Collider, Collider)>();

        private static IEnumerable<Collider> Colliders(int layerMask) => EngineHost.Live
            .Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
            .SelectMany(g => g.components).OfType<Collider>()
            .Where(c => c.enabled && (!c.attachedRigidbody || c.attachedRigidbody.detectCollisions));

        private static Vector3 ClosestPoint(Collider c, Vector3 point)
        {
            var (center, radius, box) = c.Shape(0f);
            if (radius < 0f)
                return new Vector3(Mathf.Clamp(point.x, box.min.x, box.max.x), Mathf.Clamp(point.y, box.min.y, box.max.y),
                    Mathf.Clamp(point.z, box.min.z, box.max.z));
            var offset = point - center;
            return offset.magnitude <= radius ? point : center + offset.normalized * radius;
        }

        private static bool Overlaps(Collider a, Collider b)
        {
            var (center, radius, box) = a.Shape(0f);
            if (radius >= 0f) return Vector3.Distance(ClosestPoint(b, center), center) <= radius;
            var (otherCenter, otherRadius, otherBox) = b.Shape(0f);
            if (otherRadius >= 0f) return Overlaps(b, a);
            return box.min.x <= otherBox.max.x && box.max.x >= otherBox.min.x && box.min.y <= otherBox.max.y &&
                   box.max.y >= otherBox.min.y && box.min.z <= otherBox.max.z && box.max.z >= otherBox.min.z;
        }

        /// <summary>Where a ray from outside the (inflated) shape first enters it, if it does.</summary>
        private static bool Enter(Collider c, Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal)
        {
            var (center, radius, box) = c.Shape(inflate);
            distance = 0f;
            normal = Vector3.zero;
            if (radius >= 0f)
            {
                var m = origin - center;
                var b = Vector3.Dot(m, direction);
                var k = m.sqrMagnitude - radius * radius;
                if (k <= 0f || b > 0f || b * b - k < 0f) return false;
                distance = -b - Mathf.Sqrt(b * b - k);
                normal = (origin + direction * distance - center).normalized;
                return true;
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            var inside = true;
            for (var axis = 0; axis < 3; axis++)
            {
                float o = Get(origin, axis), d = Get(direction, axis), lo = Get(box.min, axis), hi = Get(box.max, axis);
                inside &= o > lo && o < hi;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (Mathf.Min(t1, t2) > near)
                {
                    near = Mathf.Min(t1, t2);
                    normal = Vector3.zero;
                    Set(ref normal, axis, d > 0 ? -1f : 1f);
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return !inside && near <= far && near >= 0f;
        }

        private static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        private static void Set(ref Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (var c in Colliders(layerMask))
                if (Enter(c, origin, direction, radius, out var distance, out var normal) && distance <= maxDistance &&
                    (!hitInfo.collider || distance < hitInfo.distance))
                    hitInfo = new RaycastHit
                        { collider = c, distance = distance, normal = normal, point = origin + direction * distance - normal * radius };
            return hitInfo.collider;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask = DefaultRaycastLayers) => SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            Colliders(layerMask).Where(c => Vector3.Distance(ClosestPoint(c, position), position) <= radius).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = ~0)
        {
            var found = OverlapSphere(position, radius, layerMask);
            var count = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, count);
            return count;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            OverlapSphere(position, radius, layerMask).Length > 0;

        /// <summary>Moves the bodies, then sends the contact messages of the pairs that touch.</summary>
        internal static void Simulate()
        {
            foreach (var rb in EngineHost.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.linearVelocity += gravity * Time.deltaTime;
                var position = rb.transform.position + rb.linearVelocity * Time.deltaTime;
                if (position.y < 0f && rb.transform.position.y >= 0f) (position.y, rb.linearVelocity) = (0f, Vector3.zero);
                rb.transform.position = position;
            }

            var colliders = Colliders(~0).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                var moving = a.attachedRigidbody || b.attachedRigidbody || a is CharacterController || b is CharacterController;
                if (moving && a.gameObject != b.gameObject && Overlaps(a, b)) touching.Add((a, b));
            }

            // Only OnTriggerEnter, OnTriggerStay, OnTriggerExit and OnCollisionEnter are sent;
            // Unity also sends OnCollisionStay and OnCollisionExit, which never arrive here.
            foreach (var (a, b) in touching.ToList())
            {
                var trigger = a.isTrigger || b.isTrigger;
                if (Contacts.Contains((a, b))) { if (trigger) Notify(a, b, "OnTriggerStay"); }
                else if (trigger) Notify(a, b, "OnTriggerEnter");
                else if (Dynamic(a) || Dynamic(b)) Notify(a, b, "OnCollisionEnter");
            }
            foreach (var (a, b) in Contacts.Where(p => !touching.Contains(p) && p.Item1 && p.Item2 && p.Item1.enabled && p.Item2.enabled).ToList())
                if (a.isTrigger || b.isTrigger) Notify(a, b, "OnTriggerExit");
            Contacts.Clear();
            Contacts.UnionWith(touching);
        }

        /// <summary>Collisions, unlike triggers, need a body that physics moves.</summary>
        private static bool Dynamic(Collider c) => c.attachedRigidbody && !c.attachedRigidbody.isKinematic;

        private static void Notify(Collider a, Collider b, string message)
        {
            Send(a.gameObject, b, message);
            Send(b.gameObject, a, message);
        }

        private static void Send(GameObject go, Collider other, string message)
        {
            object argument = message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
                if (behaviour) EngineHost.Send(behaviour, message, argument);
        }
    }
}
