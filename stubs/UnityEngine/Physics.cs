// Plain stand-in for the engine's physics (the engine is a host and is not rebuilt): rigidbodies
// moved by their forces with drag and no gravity, colliders as boxes of their transform's scale,
// trigger and collision messages, raycasts, flat terrain, the character controller and wheels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic, freezeRotation;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Force ? force / mass * Time.fixedDeltaTime : force;
        }
        public void AddRelativeForce(Vector3 force) => AddRelativeForce(force, ForceMode.Force);
        public void AddRelativeForce(Vector3 force, ForceMode mode) => AddForce(transform.rotation * force, mode);
        public void AddRelativeForce(float x, float y, float z) => AddRelativeForce(new Vector3(x, y, z));
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) => AddRelativeForce(new Vector3(x, y, z), mode);

        /// <summary>Pushes the body away from the explosion, the force falling off to nothing at the
        /// radius; the explosion counts as upwardsModifier below its position.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = away.magnitude;
            if (explosionRadius > 0 && distance > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1 - distance / explosionRadius : 1;
            AddForce(away.normalized * explosionForce * falloff);
        }

        /// <summary>A force off the centre of mass also turns the body.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            if (!isKinematic && !freezeRotation)
                angularVelocity += Vector3.Cross(position - transform.TransformPoint(centerOfMass), force) / mass * Time.fixedDeltaTime;
        }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

        internal void Step(float dt)
        {
            if (isKinematic) return;
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.magnitude > 1e-6f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            velocity *= Math.Max(0, 1 - drag * dt);
            angularVelocity *= Math.Max(0, 1 - angularDrag * dt);
        }
    }

    /// <summary>A box of its transform's localScale (times size) around its position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        /// <summary>
        /// Unity's Collider is abstract, has no size and cannot be added by itself; here it is a
        /// concrete box whose size multiplies the transform's localScale.
        /// </summary>
        public Vector3 size = Vector3.one;
        static int count;
        internal readonly int id = ++count;

        internal Vector3 half => Vector3.Scale(transform.localScale, size) / 2;
        internal bool Contains(Vector3 p)
        {
            Vector3 d = p - transform.position, h = half;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y && Math.Abs(d.z) <= h.z;
        }
        internal bool Overlaps(Collider other)
        {
            Vector3 d = other.transform.position - transform.position, h = half + other.half;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }
    }

    /// <summary>A collider that moves along the ground.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded;

        public void Move(Vector3 motion)
        {
            // Only the terrain stops the motion, and other colliders are passed through, unlike
            // Unity's controller, which collides with them.
            Vector3 p = transform.position + motion;
            Terrain ground = Terrain.activeTerrain;
            isGrounded = false;
            if (ground != null && p.y <= ground.SampleHeight(p) + half.y + 0.001f)
            {
                p.y = ground.SampleHeight(p) + half.y;
                isGrounded = true;
            }
            transform.position = p;
        }

        /// <summary>Moves at speed across the ground, falling at 9.81 units a second.</summary>
        public void SimpleMove(Vector3 speed) => Move(new Vector3(speed.x, -9.81f, speed.z) * Time.deltaTime);
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    /// <summary>A wheel that holds its torques and steer angle.</summary>
    public class WheelCollider : Collider
    {
        /// <summary>
        /// The torques and steer angle are only stored and move nothing, unlike Unity's wheels,
        /// which drive and steer the body.
        /// </summary>
        public float motorTorque, brakeTorque, steerAngle, radius = 0.5f, suspensionDistance = 0.3f;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!Physics.Raycast(transform.position, -transform.up, out RaycastHit ray, radius + suspensionDistance)) return false;
            hit.point = ray.point;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Collision
    {
        internal Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    /// <summary>Flat ground at its object's height.</summary>
    public class Terrain : Component
    {
        public static Terrain activeTerrain =>
            Scene.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Terrain>()).FirstOrDefault(t => t != null);
        public float SampleHeight(Vector3 worldPosition) => transform.position.y;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~4;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) =>
            Raycast(origin, direction, out _, distance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) =>
            Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);

        /// <summary>Hits the terrain from above and the solid collider boxes that do not hold the
        /// ray's start, on the layers of the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = distance;
            bool found = false;
            foreach (GameObject o in Scene.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0))
            {
                foreach (Component c in o.components)
                {
                    float t = -1;
                    // Triggers are never hit here, whereas Unity's raycasts hit triggers by
                    // default.
                    if (c is Terrain terrain && dir.y < 0 && origin.y >= terrain.SampleHeight(origin))
                        t = (terrain.SampleHeight(origin) - origin.y) / dir.y;
                    else if (c is Collider box && !box.isTrigger && !(box is WheelCollider) && !box.Contains(origin))
                        t = Entry(origin, dir, box);
                    if (t < 0 || t > best) continue;
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t };
                }
            }
            return found;
        }

        /// <summary>How far along the ray it enters the box, or -1.</summary>
        static float Entry(Vector3 origin, Vector3 dir, Collider box)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 centre = box.transform.position, half = box.half;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x - centre.x : axis == 1 ? origin.y - centre.y : origin.z - centre.z;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float h = axis == 0 ? half.x : axis == 1 ? half.y : half.z;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > h) return -1;
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }

        internal static void Reset() => touching.Clear();

        /// <summary>Moves the bodies, then sends the messages of the boxes that start, go on or stop
        /// overlapping. Parts of one hierarchy do not touch each other.</summary>
        internal static void Step(float dt)
        {
            foreach (var o in Scene.objects.ToArray())
                if (o.activeInHierarchy) o.GetComponent<Rigidbody>()?.Step(dt);
            var colliders = Scene.objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Collider>()).Where(c => !(c is WheelCollider)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.transform.root != b.transform.root && a.Overlaps(b)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            // Trigger messages go out even when neither object has a Rigidbody, which Unity
            // requires. Solid boxes are never pushed apart, and collisions send only
            // OnCollisionEnter, without the Stay and Exit messages that Unity sends.
            foreach (var (a, b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                if (touching.Contains((a, b)))
                {
                    if (trigger) Both(a, b, "OnTriggerStay");
                }
                else if (trigger) Both(a, b, "OnTriggerEnter");
                else if (a.rigidbody != null || b.rigidbody != null) Both(a, b, "OnCollisionEnter");
            }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                    Both(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Both(Collider a, Collider b, string message)
        {
            bool collision = message == "OnCollisionEnter";
            Scene.SendAll(a.gameObject, message, collision ? new Collision { collider = b } : b);
            Scene.SendAll(b.gameObject, message, collision ? new Collision { collider = a } : a);
        }
    }
}
