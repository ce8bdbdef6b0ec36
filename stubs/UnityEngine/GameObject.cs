// Stand-in for the Unity engine: game objects and their components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A node of the scene tree with its components; the first component is always its transform.
    /// Objects loaded from Resources are templates: outside the scene, asleep until instantiated.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isTemplate;

        public bool activeSelf { get; internal set; } = true;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            Scene.roots.Add(this);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.Attach(this);
            components.Add(transform);
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelf || destroyed)
                    return false;
                Transform parent = transform.parent;
                return parent == null ? !isTemplate && Scene.IsInScene(this) : parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Activates or deactivates; components that change state get OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            var before = Scene.ActiveBehaviours(this);
            activeSelf = value;
            Scene.NotifyActiveChange(this, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    var rect = new RectTransform();
                    rect.ReplaceFor(transform);
                    components[0] = transform = rect;
                }
                return transform;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            if (activeInHierarchy)
                Scene.WakeComponent(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        /// <summary>Depth first over this object and its active children.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf)
                    continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// Finds an active object by name, or by a path "A/B" of names that must end the object's
        /// own chain of parents; a leading "/" anchors the path at a root.
        /// </summary>
        public static GameObject Find(string name)
        {
            return FindIn(Scene.AllActive(), name);
        }

        /// <summary>The first of the objects whose name or path ("A/B", "/A/B" from a root) is that.</summary>
        internal static GameObject FindIn(IEnumerable<GameObject> objects, string name)
        {
            return FindAllIn(objects, name).FirstOrDefault();
        }

        /// <summary>The objects whose name or path is that, in the order given.</summary>
        internal static IEnumerable<GameObject> FindAllIn(IEnumerable<GameObject> objects, string name)
        {
            bool anchored = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in objects)
            {
                if (go.name == parts[parts.Length - 1] && MatchesPath(go, parts, anchored))
                    yield return go;
            }
        }

        private static bool MatchesPath(GameObject go, string[] parts, bool anchored)
        {
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != parts[i])
                    return false;
            }
            return !anchored || t == null;
        }
    }
}
