// Stand-in for Unity's built-in components: physics holders and queries (no simulation), the
// navigation agent (straight-line moves, no navmesh), and plain holders for animation, audio,
// rendering and cameras.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 centerOfMass;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Here the bounds are a zero-size box at the object's position; Unity's bounds enclose the
        /// collider's shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                // The size is scaled by lossyScale but not rotated, so a turned box keeps its
                // unrotated extents. Unity instead gives the world-aligned box around the rotated
                // collider.
                var s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class WheelCollider : Collider
    {
        public float steerAngle, motorTorque, brakeTorque, rpm;
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // Returns the wheel object's own pose; Unity's pose follows suspension travel and
            // wheel spin.
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public class HingeJoint : Joint { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        // a wheel collider is the wheel's suspension ray, not a solid that queries hit
        static IEnumerable<Collider> Candidates(int layerMask)
        {
            foreach (var c in Engine.FindAll<Collider>())
                if (c.enabled && !(c is WheelCollider) && (layerMask & 1 << c.gameObject.layer) != 0) yield return c;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var hits = new List<Collider>();
            foreach (var c in Candidates(layerMask))
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) hits.Add(c);
            return hits.ToArray();
        }

        /// <summary>Sweeps the box along direction against the colliders' bounds; one it starts inside is not hit.</summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            Vector3 dir = direction.normalized;
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0, 0), ay = orientation * new Vector3(0, halfExtents.y, 0), az = orientation * new Vector3(0, 0, halfExtents.z);
            var box = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            var hits = new List<RaycastHit>();
            foreach (var c in Candidates(layerMask))
            {
                Bounds b = c.bounds;
                Vector3 min = b.min - box, max = b.max + box;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? center.x : i == 1 ? center.y : center.z;
                    float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                    float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                // enter <= 0 drops colliders the box starts inside; Unity returns those with a
                // distance of zero.
                if (miss || enter <= 0f || enter > exit || enter > maxDistance) continue;
                hits.Add(new RaycastHit { point = b.ClosestPoint(center + dir * enter), distance = enter, collider = c });
            }
            return hits.ToArray();
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays set until it is overwritten; Unity clears a trigger once a transition
        /// uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = 1f;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? v : 0f;
        public bool GetBool(string name) => GetFloat(name) != 0f;
    }

    public class AudioSource : Behaviour { }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.FindAll<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    /// <summary>No navmesh: while enabled with a destination it moves straight toward it at speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f, stoppingDistance;
        public bool updateRotation = true;
        public int areaMask = -1;
        public Vector3 velocity;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            destination = target;
            return true;
        }

        public bool hasPath => destination.HasValue;
        public bool pathPending => false;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public float remainingDistance => destination.HasValue ? Vector3.Distance(transform.position, destination.Value) : 0f;
        public Vector3 desiredVelocity => destination.HasValue && remainingDistance > stoppingDistance ? (destination.Value - transform.position).normalized * speed : Vector3.zero;

        internal override void OnEnabledChanged()
        {
            if (!enabled) { destination = null; velocity = Vector3.zero; }
        }

        internal void Step(float dt)
        {
            if (!enabled || !destination.HasValue) return;
            Vector3 to = destination.Value - transform.position;
            float distance = to.magnitude;
            // acceleration and angularSpeed are ignored: the agent moves at full speed from the
            // first step and turns instantly to face its move.
            if (distance <= speed * dt) { transform.position = destination.Value; velocity = Vector3.zero; return; }
            velocity = to / distance * speed;
            transform.position += to / distance * (speed * dt);
            var flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
