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

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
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
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Vehicle", "GUI", "GUIInvisible", "Traffic", "LevelElement", "Terrain" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }
}
