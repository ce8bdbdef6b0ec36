// Replacement for the NGUI members the scripts call: event delegates, buttons, event triggers,
// localization and NGUITools.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>A method of a script, called by name; parameters get their default values.</summary>
public class EventDelegate
{
    private readonly MonoBehaviour target;
    private readonly string methodName;
    public bool oneShot;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    /// <summary>Runs every delegate of the list; one-shot delegates are taken out first.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del.oneShot)
                list.Remove(del);
            del.Execute();
        }
    }

    public bool Execute()
    {
        if (target == null)
            return false;
        MethodInfo method = null;
        for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
            method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName);
        if (method == null)
            return false;
        object[] args = method.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    internal EventDelegate CopyFor(Dictionary<UnityEngine.Object, UnityEngine.Object> map)
    {
        MonoBehaviour mapped = map.TryGetValue(target, out UnityEngine.Object copy) ? (MonoBehaviour)copy : target;
        return new EventDelegate(mapped, methodName) { oneShot = oneShot };
    }
}

/// <summary>A click runs onClick while the button is enabled; a disabled button gets no clicks.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public virtual bool isEnabled { get; set; } = true;
    public string normalSprite { get; set; }

    void OnClick()
    {
        if (isEnabled)
            EventDelegate.Execute(onClick);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}

/// <summary>Text by key from Resources/Localization.csv (KEY,English); a missing key gives the key itself.</summary>
public static class Localization
{
    private static Dictionary<string, string> texts;

    public static string Get(string key)
    {
        if (texts == null)
            texts = Load();
        return texts.TryGetValue(key, out string text) ? text : key;
    }

    private static Dictionary<string, string> Load()
    {
        var result = new Dictionary<string, string>();
        string file = Resources.FindFile("Localization");
        if (file == null)
            return result;
        foreach (string line in File.ReadAllLines(file).Skip(1))
        {
            int comma = line.IndexOf(',');
            if (comma <= 0)
                continue;
            string value = line.Substring(comma + 1);
            if (value.StartsWith("\"") && value.EndsWith("\""))
                value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
            result[line.Substring(0, comma)] = value.Replace("\\n", "\n");
        }
        return result;
    }
}

public static class NGUITools
{
    /// <summary>An instance of the prefab under the parent, at its origin and unit scale, with the prefab's name.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.name = prefab.name;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>Takes a game object out of its parent at once; it is destroyed at the end of the frame.</summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj is GameObject go)
            go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }
}
