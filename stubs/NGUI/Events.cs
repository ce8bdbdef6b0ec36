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

/// <summary>
/// Text by key from Resources/Localization.csv (KEY, then a column a language); a missing key gives
/// the key itself. As in NGUI, the language comes from the preference "Language", else the first
/// column, and is stored there once loaded.
/// </summary>
public static class Localization
{
    private static Dictionary<string, string> texts;
    private static string language;

    public static string Get(string key)
    {
        if (texts == null || PlayerPrefs.GetString("Language") != language)
            Load();
        return texts.TryGetValue(key, out string text) ? text : key;
    }

    private static void Load()
    {
        texts = new Dictionary<string, string>();
        string file = Resources.FindFile("Localization");
        string[] lines = file == null ? new[] { "KEY,English" } : File.ReadAllLines(file);
        string[] languages = lines[0].Split(',');
        language = PlayerPrefs.GetString("Language");
        int column = Array.IndexOf(languages, language);
        if (column < 1)
        {
            column = 1;
            language = languages[1];
        }
        PlayerPrefs.SetString("Language", language);
        foreach (string line in lines.Skip(1))
        {
            List<string> fields = SplitCsv(line);
            if (fields.Count > column)
                texts[fields[0]] = fields[column].Replace("\\n", "\n");
        }
    }

    private static List<string> SplitCsv(string line)
    {
        var fields = new List<string>();
        var field = new System.Text.StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                field.Append(line[++i]);
            else if (c == '"')
                quoted = !quoted;
            else if (c == ',' && !quoted)
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else
                field.Append(c);
        }
        fields.Add(field.ToString());
        return fields;
    }
}

/// <summary>Sets its label's text from a localization key when it starts, as NGUI's scenes do.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    void Start()
    {
        GetComponent<UILabel>().text = Localization.Get(key);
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
