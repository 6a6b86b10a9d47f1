// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour): plain, and only the members the game's files call. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        public override int GetHashCode() { return instanceId; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Host.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) { if (obj != null) Host.DestroyNow(obj); }

        /// <summary>
        /// Empty here, so the object is not marked. In Unity it would survive the next scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>A copy of a GameObject, its components' fields and its children; for a component, the copy's
        /// component of that type.</summary>
        public static Object Instantiate(Object original)
        {
            // The copy keeps the original's name as it is, while Unity's Instantiate appends
            // "(Clone)" to it.
            Component component = original as Component;
            if (component != null)
                return component.gameObject.Clone(null).GetComponent(component.GetType());
            return ((GameObject)original).Clone(null);
        }

        public static Object FindObjectOfType(Type type)
        {
            return Host.FindObjects(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Host.FindObjects(type).ToList();
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                array.SetValue(found[i], i);
            return (Object[])array;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool isActive = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.Register(this);
            AddComponent(typeof(Transform));
            foreach (Type type in components)
                AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool activeInHierarchy
        {
            get { return isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (isActive == value)
                return;
            bool was = activeInHierarchy;
            isActive = value;
            if (was != activeInHierarchy)
                Host.ActiveChanged(this, !was);
        }

        /// <summary>Unity 4's obsolete form of SetActive.</summary>
        public bool active
        {
            set { SetActive(value); }
        }

        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform child in transform)
                child.gameObject.SetActiveRecursively(state);
        }

        public Component AddComponent(Type type)
        {
            // RequireComponent attributes are not read, so no component the type requires is added
            // with it, unlike in Unity.
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            Host.Added(component);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform)
                child.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        /// <summary>An inactive object receives no messages.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    received |= Host.Call(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// A slash in the name is matched literally against objects' own names. In Unity it makes a
        /// path through parents.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.FindObjects(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == name);
        }

        /// <summary>An active object with the tag, or null.</summary>
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// An undefined tag here gives an empty array, while Unity throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.FindObjects(typeof(GameObject)).Cast<GameObject>().Where(g => g.tag == tag).ToArray();
        }

        /// <summary>Deep copy of the object, its components' fields and its children.</summary>
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.layer = layer;
            copy.tag = tag;
            copy.isActive = isActive;
            Transform t = copy.transform;
            t.parent = parent;
            t.localPosition = transform.localPosition;
            t.localRotation = transform.localRotation;
            t.localScale = transform.localScale;
            foreach (Component c in components.Skip(1))
            {
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                // Every instance field, private and non-serialized ones included, is copied as is,
                // so references stay shared. Unity copies only serialized fields and points
                // references at the copied hierarchy.
                for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(clone, f.GetValue(c));
                clone.owner = copy;
                clone.destroyed = false;
                if (clone is MonoBehaviour)
                    ((MonoBehaviour)clone).awoken = false;
                copy.components.Add(clone);
                Host.Added(clone);
            }
            foreach (Transform child in transform)
                child.gameObject.Clone(t);
            return copy;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }

        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }


        public bool CompareTag(string tag) { return owner.CompareTag(tag); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>On an active object, turning it off calls OnDisable at once and turning it on OnEnable, as in Unity.</summary>
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (this is MonoBehaviour && ((MonoBehaviour)this).awoken && gameObject.activeInHierarchy)
                    Host.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        /// <summary>
        /// Starts even on an inactive object, while Unity logs an error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        /// <summary>Starts an IEnumerator method found by name, private ones too.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Host.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Host.StartCoroutine(this, (IEnumerator)method.Invoke(this, args));
        }

        public void StopAllCoroutines() { Host.StopCoroutines(this); }

        /// <summary>Calls the method by name after the delay in scaled seconds; StopAllCoroutines leaves it, as in Unity.</summary>
        public void Invoke(string methodName, float time) { Host.StartCoroutine(this, InvokeAfter(methodName, time)).invoked = true; }

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Host.Call(this, methodName, null);
        }
    }

    public class ScriptableObject : Object
    {
    }
}
