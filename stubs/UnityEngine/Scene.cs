// Stand-in for the Unity engine: the loaded scene and its frame loop (lifecycle calls by name,
// coroutines, destruction at the end of the frame, level loading).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static int tick;
        internal static string pendingLevel;

        internal static bool IsInScene(GameObject root) { return roots.Contains(root); }

        /// <summary>Active objects, depth first in the order they were made.</summary>
        internal static List<GameObject> AllActive()
        {
            var result = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
                Collect(root, result);
            return result;
        }

        private static void Collect(GameObject go, List<GameObject> result)
        {
            if (!go.activeSelf || go.destroyed)
                return;
            result.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, result);
        }

        private static IEnumerable<Behaviour> Behaviours(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b)
                    yield return b;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (Behaviour b in Behaviours(child.gameObject))
                    yield return b;
        }

        internal static HashSet<Behaviour> ActiveBehaviours(GameObject go)
        {
            var active = new HashSet<Behaviour>();
            foreach (Behaviour b in Behaviours(go))
                if (b.isActiveAndEnabled)
                    active.Add(b);
            return active;
        }

        /// <summary>After an activation change: Awake for first-time active objects, then OnEnable or OnDisable.</summary>
        internal static void NotifyActiveChange(GameObject go, HashSet<Behaviour> before)
        {
            foreach (Behaviour b in Behaviours(go))
            {
                bool now = b.isActiveAndEnabled;
                if (now && !before.Contains(b))
                {
                    WakeComponent(b);
                }
                else if (!now)
                {
                    if (b.gameObject.activeInHierarchy && !b.awoken)
                        Awake(b);
                    if (before.Contains(b))
                        Call(b, "OnDisable");
                }
            }
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Behaviour b in Behaviours(go))
                if (b.gameObject.activeInHierarchy)
                    WakeComponent(b);
        }

        internal static void WakeComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Awake(b);
                if (b.isActiveAndEnabled)
                    Call(b, "OnEnable");
            }
        }

        private static void Awake(Behaviour b)
        {
            if (b.awoken)
                return;
            b.awoken = true;
            Call(b, "Awake");
        }

        /// <summary>Calls the most derived parameterless method of that name; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Behaviour b, string method)
        {
            MethodInfo m = Lookup(b.GetType(), method);
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(b, null);
                // Any IEnumerator result starts a coroutine here, whatever the message, where
                // Unity runs only a few messages, such as Start, as coroutines.
                if (result is IEnumerator routine)
                    ((MonoBehaviour)b).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived parameterless method of that name, looked up once a type.</summary>
        private static MethodInfo Lookup(Type type, string method)
        {
            if (!methods.TryGetValue((type, method), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
                    found = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, method)] = found;
            }
            return found;
        }

        /// <summary>As Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void Report(Exception e)
        {
            Host.exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        internal static void Frame()
        {
            frameCount++;
            tick++;
            Time.time += Time.deltaTime;
            var behaviours = new List<Behaviour>();
            foreach (GameObject go in AllActive())
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b)
                        behaviours.Add(b);
            foreach (Behaviour b in behaviours)
            {
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in behaviours)
                if (b.isActiveAndEnabled && b.started)
                    Call(b, "Update");
            ResumeCoroutines(false);
            tick++;
            ResumeCoroutines(true);
            ProcessDestroyQueue();
            if (pendingLevel != null)
                LoadPendingLevel();
            Input.EndFrame();
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(endOfFrame))
                    c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed)
                    continue;
                if (obj is GameObject go)
                {
                    foreach (Behaviour b in Behaviours(go))
                        Finish(b);
                    MarkDestroyed(go);
                    go.transform.SetParentInternal(null);
                    roots.Remove(go);
                }
                else if (obj is Component c)
                {
                    if (c is Behaviour b)
                        Finish(b);
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
        }

        private static void Finish(Behaviour b)
        {
            if (b.isActiveAndEnabled)
                Call(b, "OnDisable");
            if (b.awoken)
                Call(b, "OnDestroy");
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
                c.destroyed = true;
            go.destroyed = true;
        }

        /// <summary>Clears every object not kept with DontDestroyOnLoad, then lets the host build the level.</summary>
        private static void LoadPendingLevel()
        {
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad)
                    destroyQueue.Add(root);
            ProcessDestroyQueue();
            Debug.Log("LoadLevel: " + level);
            // The level is whatever the host's SceneLoader builds, and nothing is built when it is
            // null, where Unity loads a scene asset of that name.
            if (Host.SceneLoader != null)
                Host.SceneLoader(level);
        }
    }
}
