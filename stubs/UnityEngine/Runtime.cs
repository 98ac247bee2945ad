// Stand-in for the Unity engine's run-time services: Time, Input (set by the host), Application,
// Screen, Cursor, Debug, Resources, layers, and the plain components (cameras, colliders,
// renderers, particles, animators, canvases) with no rendering behind them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), release = new HashSet<KeyCode>();
        static bool[] mouse = new bool[3], mouseUp = new bool[3];
        public static Vector3 mousePosition;
        static Vector3 lastMouse;
        /// <summary>
        /// Always 0 in this stub, so touch input never occurs.
        /// </summary>
        public static int touchCount { get { return 0; } }
        /// Set by the host or a test: the frame loop runs these once, after FixedUpdate and before Update.
        public static Action Pending;
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); release.Clear();
            mouse = new bool[3]; mouseUp = new bool[3];
            mousePosition = lastMouse = Vector3.zero; Pending = null;
        }
        /// Presses keys for one frame; they are released at the next one.
        public static void Press(params KeyCode[] keys)
        {
            foreach (var k in keys) { held.Add(k); down.Add(k); release.Add(k); }
        }
        public static void SetMouseButton(int b, bool pressed)
        {
            if (!pressed && mouse[b]) mouseUp[b] = true;
            mouse[b] = pressed;
        }
        internal static void Dispatch()
        {
            var p = Pending; Pending = null;
            if (p != null) Engine.Guard(p);
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in release) { held.Remove(k); up.Add(k); }
            release.Clear();
            for (int i = 0; i < 3; i++) mouseUp[i] = false;
            lastMouse = mousePosition;
        }
        /// <summary>
        /// Names are parsed as KeyCode enum names, ignoring case. Unity's string overloads take its
        /// own key names, such as "left shift", which throw here.
        /// </summary>
        static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
        public static bool GetKey(string name) { return GetKey(Key(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool anyKey { get { return held.Count > 0 || mouse.Any(b => b); } }
        public static bool GetMouseButton(int b) { return mouse[b]; }
        public static bool GetMouseButtonUp(int b) { return mouseUp[b]; }
        // "Mouse X"/"Mouse Y": the pointer's move since the last frame; other axes rest at 0.
        public static float GetAxis(string axis) { return axis == "Mouse X" ? mousePosition.x - lastMouse.x : axis == "Mouse Y" ? mousePosition.y - lastMouse.y : 0; }
    }

    public static class Application
    {
        public static bool isPlaying = true, isEditor, isMobilePlatform, runInBackground;
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; Engine.Log("Application.Quit"); }
        public static void LoadLevel(string name) { Engine.LoadScene(name, false); }
        public static void LoadLevel(int index) { Engine.LoadScene(Engine.SceneName(index), false); }
        public static void LoadLevelAdditive(string name) { Engine.LoadScene(name, true); }
        public static int loadedLevel { get { return Engine.SceneIndex(Engine.CurrentScene); } }
        public static string loadedLevelName { get { return Engine.CurrentScene; } }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height; }
    }
    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
    public static class Cursor { public static bool visible = true; }

    public static class Debug
    {
        public static bool isDebugBuild;
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
        public static void LogException(Exception ex) { Engine.LogException(ex); }
    }

    public class TextAsset : Object
    {
        public string text;
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
    public static class Resources
    {
        public static Object Load(string path)
        {
            var o = Engine.LoadAsset(path);
            if (o != null) return o;
            var file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Engine.ResourcesFolder, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Engine.ResourcesFolder, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            // Any file whose name matches, whatever its extension, is read as text into a
            // TextAsset. Unity returns the imported asset type instead, for example a texture.
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
        public static Object Load(string path, Type type) { var o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        /// <summary>
        /// The stub reports done at once, unlike Unity, where unloading completes over later
        /// frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Board", "UIGlobal" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// If no camera is tagged MainCamera, this falls back to any active camera, unlike Unity,
        /// which returns null.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? Object.FindObjectOfType<Camera>(); } }
        // No rendering: a point keeps its x and y between screen, viewport and world.
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x, p.y, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
    }
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 size = Vector3.one;
    }
    public class BoxCollider : Collider { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color c) { colors[property] = c; }
    }
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material();
    }
    public class Sprite : Object { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class ParticleSystem : MonoBehaviour
    {
        public bool isPlaying, playOnAwake = true, loop;
        public float duration = 1;
        float startTime;
        void OnEnable() { if (playOnAwake) Play(); }
        public int particleCount { get { return IsAlive() ? 1 : 0; } }
        public bool IsAlive(bool withChildren = true) { return isPlaying && (loop || Time.time - startTime < duration); }
        public void Play() { isPlaying = true; startTime = Time.time; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }
    public class ParticleSystemRenderer : Renderer { }
    public class MeshRenderer : Renderer { }
    public class Animator : Behaviour
    {
        public string state = "";
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Only the state name is recorded here, and the layer and normalizedTime arguments are
        /// ignored.
        /// </summary>
        public void Play(string name, int layer = -1, float normalizedTime = 0) { state = name; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public RenderMode renderMode;
        public int sortingOrder;
    }
    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }
    public enum SystemLanguage { English, German, French, Spanish, Italian, Portuguese, Russian, Chinese, Japanese, Korean, Polish, Dutch, Turkish, Unknown }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.LoadScene(name, false); }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.pendingScenes.Add((name, false, op));
            Engine.Schedule(0.05f, () => op.progress = 0.5f);
            Engine.Schedule(0.1f, () => op.progress = 0.9f);
            return op;
        }
    }
}
