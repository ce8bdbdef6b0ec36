// Stand-in for the Unity engine: log, application, time, screen, input and player preferences.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public sealed class Application
    {
        /// <summary>Loads the level at the end of the frame: every object not kept on load goes, then the host builds it.</summary>
        public static void LoadLevel(string name) { Scene.pendingLevel = name; }

        /// <summary>
        /// Only logs the address, where Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Quit");
            // Only sets a flag for the host, where Unity closes the player.
            Host.quitRequested = true;
        }
    }

    public sealed class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed step, where Unity measures each frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 30f;
    }

    public sealed class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>Input state that the host sets for the next frame only; the mouse position stays.</summary>
    public sealed class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;
        internal static bool mouseHeld;
        internal static bool mouseUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// These read only button 0, the left; Unity also reads other buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && (mouseHeld || mouseDown); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void EndFrame()
        {
            keysDown.Clear();
            if (mouseDown)
                mouseHeld = true;
            if (mouseUp)
                mouseHeld = false;
            mouseDown = mouseUp = false;
        }
    }

    /// <summary>Preferences kept in memory for the run.</summary>
    public sealed class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }

        /// <summary>
        /// Writes nothing, unlike Unity, which stores the prefs on disk.
        /// </summary>
        public static void Save()
        {
        }
    }
}
