// The engine stand-in's own host (not a Unity API): it holds the scene's objects and runs
// frames as Unity's player loop does, calling messages by name, resuming coroutines,
// destroying objects at the end of the frame, moving the physics of collider bounds and telling
// objects when a camera starts or stops seeing their renderers.
// The example and the tests drive it: frames, input, GUI presses and the screen size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<Renderer> visible = new HashSet<Renderer>();
        const float fixedStep = 0.02f;
        static float fixedTime;

        /// <summary>Number of frames run since the last Reset.</summary>
        public static int FrameCount { get; private set; }

        internal static string pressedControl;

        /// <summary>True once Application.Quit has ended the player; no frame runs after it.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Destroys every object and clears time, input and the GUI, as a fresh scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                DestroyNow(go);
            objects.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            visible.Clear();
            fixedTime = 0f;
            FrameCount = 0;
            HasQuit = false;
            Time.Reset();
            Input.Reset();
            pressedControl = null;
        }

        /// <summary>Runs one frame of the given unscaled length in seconds.</summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            if (HasQuit)
                return;
            Time.Advance(seconds);
            FrameCount++;
            StartPending();
            FixedSteps();
            Physics.Step();
            ForEachBehaviour("Update");
            ResumeCoroutines(false);
            ForEachBehaviour("LateUpdate");
            UpdateVisibility();
            DrawGUI();
            ResumeCoroutines(true);
            DestroyPending();
            Input.EndFrame();
        }

        public static void Frames(int count, float seconds = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
                Frame(seconds);
        }

        /// <summary>Runs frames until the condition holds or the frame limit is reached.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float seconds = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Frame(seconds);
            }
            return condition();
        }

        /// <summary>The next frame's OnGUI returns true for the first control drawn with this text.</summary>
        public static void Press(string controlText) { pressedControl = controlText; }

        /// <summary>The player clicks the object: Unity sends a collider-backed object OnMouseUpAsButton.</summary>
        public static void Click(GameObject go) { go.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver); }

        public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

        internal static void Quit()
        {
            if (HasQuit)
                return;
            Broadcast("OnApplicationQuit");
            HasQuit = true;
        }

        // ---- Objects ----

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                return objects.Where(g => !g.destroyed && g.activeInHierarchy).Cast<Object>().ToList();
            return objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))
                .Cast<Object>().ToList();
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour))
                return;
            pendingStart.Add(c);
            if (c.gameObject.activeInHierarchy)
                Wake((MonoBehaviour)c);
        }

        /// <summary>Awake once, when the object is first active; then OnEnable each time it becomes active and enabled.</summary>
        static void Wake(MonoBehaviour c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
                Call(c, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour c in go.GetComponentsInChildren(typeof(MonoBehaviour), true))
            {
                if (c.gameObject.activeInHierarchy != nowActive)
                    continue;
                if (nowActive)
                    Wake(c);
                else
                {
                    if (c.enabled && c.awoken)
                        Call(c, "OnDisable", null);
                    StopCoroutines(c);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform transform = go.transform;
                foreach (Transform child in transform)
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.Skip(1).Reverse().ToArray())
                    DestroyNow(c);
                transform.Detach();
                transform.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour)
                {
                    if (((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken && c.gameObject.activeInHierarchy)
                        Call(c, "OnDisable", null);
                    // Only an object that was once active gets OnDestroy; Unity logs what it throws and goes on.
                    if (((MonoBehaviour)c).awoken)
                    {
                        try { Call(c, "OnDestroy", null); }
                        catch (Exception e) { Debug.LogError(e); }
                    }
                    StopCoroutines((MonoBehaviour)c);
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void DestroyPending()
        {
            foreach (Object obj in pendingDestroy.ToArray())
                DestroyNow(obj);
            pendingDestroy.Clear();
        }

        // ---- Messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                methods[key] = method;
            }
            return method;
        }

        /// <summary>Calls the message on the component, on any access level; true when it has one.</summary>
        internal static bool Call(Component target, string name, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
                return false;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            object result;
            try
            {
                result = method.Invoke(method.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator && target is MonoBehaviour)
                StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
            return true;
        }

        /// <summary>Sends a message such as OnApplicationPause to every active behaviour.</summary>
        public static void Broadcast(string name, object value = null)
        {
            foreach (Component c in Behaviours())
                Call(c, name, value);
        }

        static List<Component> Behaviours()
        {
            return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.ToArray())
                .Where(c => c is MonoBehaviour && ((Behaviour)c).enabled && !c.destroyed).ToList();
        }

        static void ForEachBehaviour(string name)
        {
            foreach (Component c in Behaviours())
                if (!c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy && !pendingStart.Contains(c))
                    Call(c, name, null);
        }

        /// <summary>FixedUpdate at Unity's fixed steps of 0.02 s of scaled time, as many as have passed, catching up at most
        /// Unity's maximum of a third of a second in one frame; deltaTime is the step in it.</summary>
        static void FixedSteps()
        {
            float frameDelta = Time.deltaTime;
            Time.deltaTime = fixedStep;
            for (fixedTime += Math.Min(frameDelta, 1f / 3f); fixedTime >= fixedStep; fixedTime -= fixedStep)
                ForEachBehaviour("FixedUpdate");
            Time.deltaTime = frameDelta;
        }

        /// <summary>Sends OnBecameVisible and OnBecameInvisible to the objects whose enabled renderers came into or went out of a camera's view.</summary>
        static void UpdateVisibility()
        {
            List<Camera> cameras = FindObjects(typeof(Camera)).Cast<Camera>().ToList();
            if (cameras.Count == 0 && visible.Count == 0)
                return;
            HashSet<Renderer> now = new HashSet<Renderer>(FindObjects(typeof(Renderer)).Cast<Renderer>().Where(r => r.enabled && cameras.Any(cam => cam.Sees(r.bounds))));
            foreach (Renderer r in now.Where(r => !visible.Contains(r)).Concat(visible.Where(r => !now.Contains(r) && !r.destroyed)).ToList())
                r.gameObject.SendMessage(now.Contains(r) ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
            visible = now;
        }

        static void StartPending()
        {
            foreach (Component c in pendingStart.ToArray())
            {
                if (c.destroyed) { pendingStart.Remove(c); continue; }
                if (!c.gameObject.activeInHierarchy || !((Behaviour)c).enabled)
                    continue;
                pendingStart.Remove(c);
                Call(c, "Start", null);
            }
        }

        static void DrawGUI()
        {
            foreach (Component c in Behaviours())
                if (!pendingStart.Contains(c))
                    Call(c, "OnGUI", null);
            pressedControl = null;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && !c.invoked).ToList())
                co.Stop();
        }

        /// <summary>At the end of the frame, those waiting for it resume, even if they ran this frame; the others before.</summary>
        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.AtEndOfFrame != endOfFrame || (!endOfFrame && co.startFrame == FrameCount))
                    continue;
                if (co.owner.destroyed) { co.Stop(); continue; }
                if (co.Ready())
                    co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
