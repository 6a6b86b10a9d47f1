// Stand-in for Unity's physics: colliders are their world bounds; overlapping bounds send
// trigger and collision messages as objects move, and rays are cast against the bounds.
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

        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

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

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        public override Bounds bounds { get { return WorldBounds(center, Vector3.one * radius * 2f); } }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds { get { return sharedMesh == null ? base.bounds : WorldBounds(sharedMesh.bounds.center, sharedMesh.bounds.size); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        static List<Collider> Active()
        {
            return Host.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>Sends Enter and Exit messages for the pairs of colliders that began or ceased to overlap.</summary>
        internal static void Step()
        {
            List<Collider> colliders = Active();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].bounds.Intersects(colliders[j].bounds))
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

        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            if (self.destroyed || other.destroyed)
                return;
            object argument = trigger ? (object)other : new Collision { collider = other };
            self.gameObject.SendMessage((trigger ? "OnTrigger" : "OnCollision") + phase, argument, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, Mathf.Infinity, -1);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, -1);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = -1)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit();
            float best = distance;
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float d;
                if (IntersectRay(c.bounds, ray, out d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hitInfo.collider != null;
        }

        static bool IntersectRay(Bounds b, Ray ray, out float distance)
        {
            float near = 0f, far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < b.min[axis] || o > b.max[axis]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (b.min[axis] - o) / d, t2 = (b.max[axis] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public partial struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Vehicle", "GUI", "GUIInvisible", "Traffic", "LevelElement", "Terrain" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }

        public static string LayerToName(int layer) { return layer >= 0 && layer < layers.Length ? layers[layer] : ""; }
    }
}
