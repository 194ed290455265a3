// Stand-in for the Unity engine's smaller modules (UnityEngine core, animation, UI canvas, scene
// management, events, AI): fields and calls only, doing what their names say. No rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public enum CursorLockMode { None, Locked, Confined }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message, Object context = null) => Write(message, LogType.Warning);
        public static void LogError(object message, Object context = null) => Write(message, LogType.Error);
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        private static void Write(object message, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? $"{message}" : $"{type}: {message}");
            Application.Log(message?.ToString(), type);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event System.Action quitting;
        /// <summary>
        /// Only raises quitting; Unity also shuts the player down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
        internal static void Log(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the Camera on the first active object tagged MainCamera, even when that camera is
        /// disabled or missing; Unity returns the first enabled camera with the tag.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f;
        public LightShadows shadows;
    }

    /// <summary>Its bounds are its local bounds (set by the host, as a mesh would give them) in world space.</summary>
    public class Renderer : Component
    {
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        public Bounds bounds
        {
            get
            {
                // Scales the local size but ignores rotation, so a rotated renderer keeps an
                // unrotated box; Unity's bounds grow to enclose the rotated shape.
                var s = Vector3.Scale(localBounds.size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(localBounds.center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    /// <summary>Its parameters are the controller asset's, given by the host; no state machine runs.</summary>
    public class Animator : Behaviour
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int)2166136261;
                foreach (var c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        private void Set(int id, object value)
        {
            // An id that matches no parameter is dropped silently here; Unity logs a warning that
            // the parameter does not exist.
            if (parameters.Any(p => p.nameHash == id)) _values[id] = value;
        }

        public void SetBool(int id, bool value) => Set(id, value);
        public void SetInteger(int id, int value) => Set(id, value);
        public void SetTrigger(int id) => Set(id, true);
        public bool GetBool(int id) => _values.TryGetValue(id, out var v) && v is true;
        public int GetInteger(int id) => _values.TryGetValue(id, out var v) && v is int i ? i : 0;
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
        public int nameHash => Animator.StringToHash(name);
    }

    public class Sprite : Object { }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>Overlay canvases only: a screen point is a point in the canvas's world space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam and never returns false; Unity can return false for camera-space
            // canvases.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.Remove(call);
        public void Invoke() => _calls.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene _active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => _active;

        /// <summary>Unloads every root object not kept by DontDestroyOnLoad, builds the scene through the
        /// host's builder for its name (an unknown name gives an empty scene) and raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in EngineHost.Live.Where(g => !g.transform.parent && !g.kept).ToList()) EngineHost.DestroyNow(go);
            _active = new Scene { name = sceneName };
            if (EngineHost.Scenes.TryGetValue(sceneName, out var build)) build();
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshData : Object { }

    /// <summary>Walks straight toward its destination at its speed; no navmesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        private void Update()
        {
            if (!hasPath) return;
            var offset = destination - transform.position;
            var step = speed * Time.deltaTime;
            hasPath = offset.magnitude > step;
            transform.position = hasPath ? transform.position + offset.normalized * step : destination;
        }
    }
}
