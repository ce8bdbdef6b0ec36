// Stand-in for the Unity engine: components, transforms and script behaviours.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Setting a transform's parent keeps its local position, so its world position moves with the
    /// new parent, unlike Unity, whose parent setter keeps the world position. RectTransform adds
    /// nothing to Transform in this stub, unlike Unity's, which carries anchors, pivot and size.
    /// </summary>
    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        internal virtual void Attach(GameObject go)
        {
            owner = go;
            destroyed = false;
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    /// <summary>
    /// Place of an object in the tree. World position is the parents' positions plus the local
    /// one; rotation and scale do not carry into children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        public Quaternion rotation
        {
            get { return new Quaternion { euler = eulerAngles }; }
            set { eulerAngles = value.euler; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var before = Scene.ActiveBehaviours(gameObject);
                SetParentInternal(value);
                Scene.NotifyActiveChange(gameObject, before);
            }
        }

        internal void SetParentInternal(Transform value)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Scene.roots.Remove(gameObject);
            parentTransform = value;
            if (value != null)
                value.children.Add(this);
            else if (!gameObject.isTemplate)
                Scene.roots.Add(gameObject);
        }

        /// <summary>Finds a child by name or path "A/B", active or not.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public Transform FindChild(string n) { return Find(n); }

        internal void CopyPose(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            eulerAngles = other.eulerAngles;
        }

        internal void ReplaceFor(Transform old)
        {
            Attach(old.gameObject);
            CopyPose(old);
            parentTransform = old.parentTransform;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children)
                child.parentTransform = this;
        }
    }

    public sealed class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            awoken = started = false;
        }

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                bool wasActive = isActiveAndEnabled;
                isEnabled = value;
                if (wasActive != isActiveAndEnabled)
                    Scene.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    /// <summary>Script base: its Awake, OnEnable, Start, Update, OnDisable and OnDestroy are called by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Scene.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Scene.coroutines)
                if (coroutine.owner == this)
                    coroutine.done = true;
        }
    }
}
