// Stand-in for Unity's physics: colliders are their world bounds; overlapping bounds send
// trigger and collision messages as objects move.
// Layers are named from one fixed table. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The world-space box around the collider.</summary>
        public virtual Bounds bounds { get { return WorldBounds(Vector3.zero, Vector3.zero); } }

        protected Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBounds(center, size); } }
    }

    /// <summary>A body that physics moves by its velocity unless it is kinematic; drag slows it each frame.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity = Vector3.zero;
        public float drag;

        /// <summary>Pushes the body from the explosion's position, moved down by upwardsModifier, toward the
        /// body's centre, by the force less its fall-off over the radius (none beyond it; a radius of 0 has no
        /// fall-off). Kinematic bodies take no force.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            float distance = Vector3.Distance(explosionPosition, transform.position);
            if (isKinematic || explosionRadius > 0f && distance > explosionRadius)
                return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            velocity += (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized * explosionForce * falloff;
        }
    }

    /// <summary>VelocityChange: the force is a change of velocity, whatever the mass.</summary>
    public enum ForceMode
    {
        VelocityChange = 2
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        /// <summary>The other collider's velocity less this one's.</summary>
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
        static Dictionary<Collider, Vector3> positions = new Dictionary<Collider, Vector3>();
        static readonly Dictionary<Collider, Vector3> velocities = new Dictionary<Collider, Vector3>();

        static List<Collider> Active()
        {
            return Host.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>The nearest collider whose bounds the ray meets within the distance, on the layers of the mask
        /// (all but "Ignore Raycast" by default); triggers are hit too, as Unity's queriesHitTriggers, and as in Unity
        /// a collider the ray starts inside is not.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = distance;
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float t = Enter(c.bounds, origin, d);
                if (t > 0f && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>The distance along the ray at which it enters the box (0 from inside), or -1.</summary>
        static float Enter(Bounds b, Vector3 o, Vector3 d)
        {
            float near = 0f, far = float.PositiveInfinity;
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                        return -1f;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1f;
        }

        /// <summary>Sends Enter and Exit messages for the pairs of colliders that began or ceased to overlap.</summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Host.FindObjects(typeof(Rigidbody)).Cast<Rigidbody>())
                if (!body.isKinematic)
                {
                    body.velocity *= Mathf.Clamp01(1f - body.drag * Time.deltaTime);
                    body.transform.position += body.velocity * Time.deltaTime;
                }
            List<Collider> colliders = Active();
            // Objects move by their transforms here, so a collider's velocity is how far it moved since the last step.
            Dictionary<Collider, Vector3> last = positions;
            positions = colliders.ToDictionary(c => c, c => c.transform.position);
            velocities.Clear();
            foreach (Collider c in colliders)
                velocities[c] = last.ContainsKey(c) && Time.deltaTime > 0f ? (positions[c] - last[c]) / Time.deltaTime : Vector3.zero;
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && bounds[i].Intersects(bounds[j]))
                        now.Add(Tuple.Create(colliders[i], colliders[j]));
            foreach (Tuple<Collider, Collider> pair in now.Where(p => !touching.Contains(p)).ToList())
                Notify(pair, "Enter");
            foreach (Tuple<Collider, Collider> pair in touching.Where(p => !now.Contains(p)).ToList())
                Notify(pair, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify(Tuple<Collider, Collider> pair, string phase)
        {
            bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
            Send(pair.Item1, pair.Item2, trigger, phase);
            Send(pair.Item2, pair.Item1, trigger, phase);
        }

        static Vector3 Velocity(Collider c)
        {
            Vector3 v;
            return velocities.TryGetValue(c, out v) ? v : Vector3.zero;
        }

        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            if (self.destroyed || other.destroyed)
                return;
            object argument = trigger ? (object)other : new Collision { collider = other, relativeVelocity = Velocity(other) - Velocity(self) };
            self.gameObject.SendMessage((trigger ? "OnTrigger" : "OnCollision") + phase, argument, SendMessageOptions.DontRequireReceiver);
        }
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask layerMask) { return layerMask.mask; }

        public static implicit operator LayerMask(int mask) { return new LayerMask { mask = mask }; }

        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Vehicle", "GUI", "GUIInvisible", "Traffic", "LevelElement", "Terrain", "TrafficCar", "Crossroad", "Camera" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }
}
