// Stand-in for the Unity engine's static services (UnityEngine): time, input, application and level
// loading, logging, PlayerPrefs, Resources, layers, screen, GUI and its events, gizmos, movies and
// settings, and the attributes that the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { None = 0, Escape = 27, R = 114, T = 116, F8 = 289 }

    /// <summary>The host sets the mouse and keys for the next frame; Down and Up hold on the frame of the change.</summary>
    public static class Input
    {
        static readonly HashSet<object> Held = new HashSet<object>(), HeldBefore = new HashSet<object>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: presses or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool down) { if (down) Held.Add(button); else Held.Remove(button); }
        /// <summary>Host: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) Held.Add(key); else Held.Remove(key); }

        public static bool GetMouseButtonDown(int button) { return Held.Contains(button) && !HeldBefore.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !Held.Contains(button) && HeldBefore.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return Held.Contains(key) && !HeldBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !Held.Contains(key) && HeldBefore.Contains(key); }

        internal static void EndFrame() { HeldBefore.Clear(); HeldBefore.UnionWith(Held); }
        internal static void Clear() { Held.Clear(); HeldBefore.Clear(); mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, WP8Player = 20 }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(int index) { Load(() => loadedLevel = index, index.ToString()); }
        public static void LoadLevel(string name) { Load(() => loadedLevelName = name, name); }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            var op = new AsyncOperation();
            Load(() => { loadedLevel = index; op.isDone = true; }, index.ToString());
            return op;
        }

        /// <summary>The scene is cleared at the end of the frame; the new level is empty.</summary>
        static void Load(Action setLevel, string level)
        {
            Debug.Log("Loading level " + level);
            Engine.PendingLoad = setLevel;
        }

        public static void Quit() { Debug.Log("Application quits"); Engine.HasQuit = true; }
    }

    public static class Debug
    {
#if DEBUG
        public static bool isDebugBuild { get { return true; } }
#else
        public static bool isDebugBuild { get { return false; } }
#endif
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> Prefs = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { int v; return Prefs.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
    }

    /// <summary>Reads Resources/&lt;name&gt;.prefab beside the build: one line per object, "path[: Full.Component.Name, ...]".</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            if (!File.Exists(file)) return null;
            GameObject root = null;
            foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
            {
                var parts = line.Split(new[] { ':' }, 2);
                var names = parts[0].Trim().Split('/');
                var go = new GameObject(names.Last(), false);
                if (root == null) root = go;
                else go.transform._parent = (names.Length > 2 ? root.transform.FindChild(string.Join("/", names.Skip(1).Take(names.Length - 2))) : root.transform);
                if (go.transform._parent != null) go.transform._parent.children.Add(go.transform);
                if (parts.Length > 1)
                    foreach (var type in parts[1].Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
                        Engine.AddComponent(go, AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(type)).First(t => t != null));
            }
            return root;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public struct LayerMask
    {
        static string[] _layers;

        static string[] Layers
        {
            get
            {
                if (_layers != null) return _layers;
                var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"));
                return _layers = lines.SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-"))
                    .Select(l => l.Trim().Substring(1).Trim()).ToArray();
            }
        }

        public static int NameToLayer(string layerName) { return Array.IndexOf(Layers, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum EventType { Repaint = 7, Layout = 8 }

    /// <summary>The GUI event that OnGUI is handling: each frame has a Layout pass, then a Repaint pass.</summary>
    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; internal set; }
    }

    public static class GUI
    {
        /// <summary>Draws only in the Repaint pass, as Unity does.</summary>
        public static void DrawTexture(Rect position, Texture image)
        {
            if (Event.current.type == EventType.Repaint) Debug.Log("GUI: texture " + (image == null ? "(none)" : image.name) + " drawn over " + position);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    public enum FullScreenMovieControlMode { Hidden = 3 }
    public enum FullScreenMovieScalingMode { AspectFit = 1 }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Movie: " + path + " plays full screen");
            return true;
        }
    }

    public static class QualitySettings
    {
        public static int maximumLODLevel { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
