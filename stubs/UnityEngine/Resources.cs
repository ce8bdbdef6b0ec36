// Stand-in for the Unity engine: Resources.Load from the Resources/ folder beside the program, and
// the plain text layout that prefabs (and the example's scenes) are written in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A path names a file under Resources/ without its extension: ".prefab" gives a game object
    /// template, ".wav"/".ogg"/".mp3" an AudioClip, ".png"/".jpg" a Sprite. Art and sound files
    /// may be empty: they give a named placeholder.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file == null)
                return null;
            if (!loaded.TryGetValue(file, out Object asset))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".prefab":
                        asset = Layout.Parse(File.ReadAllText(file))[0];
                        break;
                    case ".wav":
                    case ".ogg":
                    case ".mp3":
                        asset = new AudioClip { name = name };
                        break;
                    case ".png":
                    case ".jpg":
                        asset = new Sprite { name = name };
                        break;
                    default:
                        return null;
                }
                loaded[file] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        internal static string FindFile(string path)
        {
            string directory = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(directory))
                return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(directory).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }
    }

    /// <summary>
    /// A Sprite here carries only a name; Unity's has a texture, a rect and a pivot.
    /// </summary>
    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Placeholder sounds last one second.</summary>
        internal float length = 1f;
    }

    /// <summary>
    /// Reads the plain layout: one line an object, indented two spaces under its parent;
    /// "+Type" adds a component, with "member: value" lines under it; ".active", ".tag",
    /// ".position" and ".scale" set the object's own state. A reference is "@path" from the
    /// top object ("@" itself, "@/Other/path" from another top object); an event is "@path#Method";
    /// list items are separated by ";". Members are set once the whole tree is built.
    /// </summary>
    internal static class Layout
    {
        private class Entry
        {
            public int indent;
            public GameObject go;
            public Component component;
        }

        internal static List<GameObject> Parse(string text)
        {
            var tops = new List<GameObject>();
            var stack = new List<Entry>();
            var members = new List<Action>();
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                string item = line.Trim();
                if (item.Length == 0 || item.StartsWith("#"))
                    continue;
                int indent = line.Length - line.TrimStart(' ').Length;
                stack.RemoveAll(e => e.indent >= indent);
                Entry parent = stack.LastOrDefault();
                if (item.StartsWith("+"))
                {
                    Component c = parent.go.AddComponent(FindType(item.Substring(1)));
                    stack.Add(new Entry { indent = indent, go = parent.go, component = c });
                }
                else if (parent != null && (parent.component != null || item.StartsWith(".")))
                {
                    string[] pair = item.Split(':', 2);
                    Entry owner = parent;
                    GameObject top = tops.Last();
                    members.Add(() => Set(owner, pair[0].Trim(), pair[1].Trim(), top, tops));
                }
                else
                {
                    var go = new GameObject(item, false) { isTemplate = parent == null };
                    if (parent != null)
                        go.transform.SetParentInternal(parent.go.transform);
                    else
                        tops.Add(go);
                    stack.Add(new Entry { indent = indent, go = go });
                }
            }
            foreach (Action set in members)
                set();
            return tops;
        }

        private static Type FindType(string name)
        {
            return typeof(Layout).Assembly.GetTypes()
                .FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t))
                ?? throw new ArgumentException("Unknown component " + name);
        }

        private static void Set(Entry owner, string member, string value, GameObject top, List<GameObject> tops)
        {
            if (owner.component == null)
            {
                GameObject go = owner.go;
                switch (member)
                {
                    case ".active": go.activeSelf = bool.Parse(value); break;
                    case ".tag": go.tag = value; break;
                    case ".position": go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), top, tops); break;
                    case ".scale": go.transform.localScale = (Vector3)Convert(value, typeof(Vector3), top, tops); break;
                    default: throw new ArgumentException("Unknown object setting " + member);
                }
                return;
            }
            for (Type t = owner.component.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = t.GetField(member, flags) ?? t.GetField("<" + member + ">k__BackingField", flags);
                if (field != null)
                {
                    field.SetValue(owner.component, Convert(value, field.FieldType, top, tops));
                    return;
                }
                PropertyInfo property = t.GetProperty(member, flags);
                if (property != null && property.GetSetMethod(true) != null)
                {
                    property.SetValue(owner.component, Convert(value, property.PropertyType, top, tops));
                    return;
                }
            }
            throw new ArgumentException("Unknown member " + member + " of " + owner.component.GetType().Name);
        }

        private static object Convert(string value, Type type, GameObject top, List<GameObject> tops)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
                return value.Replace("\\n", "\n");
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
            {
                float[] n = value.Split(',').Select(s => float.Parse(s, inv)).ToArray();
                if (type == typeof(Color))
                    return new Color(n[0], n[1], n[2], n[3]);
                Vector3 v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = value.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(s => Convert(s.Trim(), element, top, tops)).ToList();
                IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                        list[i] = items[i];
                    else
                        list.Add(items[i]);
                }
                return list;
            }
            if (type == typeof(EventDelegate))
            {
                string[] parts = value.Split('#');
                GameObject target = Resolve(parts[0], top, tops);
                MonoBehaviour behaviour = target.components.OfType<MonoBehaviour>().First(b => HasMethod(b.GetType(), parts[1]));
                return new EventDelegate(behaviour, parts[1]);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!value.StartsWith("@"))
                    return Resources.Load(value, type);
                GameObject go = Resolve(value, top, tops);
                return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            }
            return System.Convert.ChangeType(value, type, inv);
        }

        private static bool HasMethod(Type t, string method)
        {
            return t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == method);
        }

        private static GameObject Resolve(string reference, GameObject top, List<GameObject> tops)
        {
            string path = reference.Substring(1);
            if (path.StartsWith("/"))
            {
                string[] parts = path.Substring(1).Split('/', 2);
                top = tops.First(t => t.name == parts[0]);
                path = parts.Length > 1 ? parts[1] : "";
            }
            Transform found = path.Length == 0 ? top.transform : top.transform.Find(path);
            return found?.gameObject ?? throw new ArgumentException("No object at " + reference);
        }
    }
}
