// Stand-in for the Unity engine (UnityEngine.Object and the object tree): plain and headless, the
// members the scripts call, run by the frame loop in Scene.cs and driven by the host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the scene holds. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other)
        {
            return other == null ? destroyed : ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Removes a game object with its children, or one component, at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Scene.destroyQueue.Add(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This marks the root of the object's tree; Unity applies it only to a root object and
            // warns for a child.
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Scene.AllActive())
                foreach (Component c in go.components)
                    if (c is T found)
                        return found;
            return null;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original, null, position);
            GameObject go = copy as GameObject ?? ((Component)copy).gameObject;
            go.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Deep copy of the original's tree. Fields that point inside the copied tree are pointed at
        /// the copies; then the copies wake up in the scene under the given parent.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent, Vector3? position = null)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform))
                    RemapFields(c, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParentInternal(parent);
            if (position.HasValue)
                copy.transform.position = position.Value;
            Scene.Wake(copy);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeSelf = source.activeSelf;
            copy.tag = source.tag;
            copy.transform.CopyPose(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                // Every field is copied, private and unserialized ones too, and lists are shared
                // unless they are remapped. Unity's Instantiate copies only serialized fields, as
                // new values.
                var clone = (Component)c.MemberwiseClone();
                clone.Attach(copy);
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParentInternal(copy.transform);
            return copy;
        }

        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value != null && !f.IsInitOnly)
                        f.SetValue(c, Remap(value, map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is EventDelegate del)
                return del.CopyFor(map);
            if (value is Array array && IsRemappable(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && IsRemappable(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(item == null ? null : Remap(item, map));
                return copy;
            }
            return value;
        }

        private static bool IsRemappable(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) || t == typeof(EventDelegate);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
