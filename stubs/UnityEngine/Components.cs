// Stand-in for the Unity engine: the built-in components the scripts use (camera, audio,
// animator, canvas, collider) and those of UnityEngine.UI and UnityEngine.EventSystems.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera; Camera.main is the one on the active object tagged MainCamera.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Scene.AllActive())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Always treats the camera as orthographic and unrotated, and returns the given z as
            // it stands; Unity uses the camera's real projection and places the point position.z
            // in front of the camera.
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unitsPerPixel, p.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    /// <summary>Plays nothing aloud: a clip counts as playing for its length after Play.</summary>
    public sealed class AudioSource : Behaviour
    {
        private float playStartedAt = float.MinValue;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying { get { return clip != null && Time.time < playStartedAt + clip.length; } }

        public void Play()
        {
            playStartedAt = Time.time;
        }

        public void Pause()
        {
            playStartedAt = float.MinValue;
        }
    }

    /// <summary>Holds the animation parameters the scripts read and write.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }

    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CircleCollider2D : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Sprite sprite { get; set; }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class EventTrigger : MonoBehaviour
    {
    }
}
