// Stand-in for the Unity engine: time, input, screen, files, camera, sound and the data holders
// that the scripts in src/Assets use, worked out from their calls.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1, realtimeSinceStartup;
    }

    public enum TouchPhase { Began, Moved, Stationary }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets these for one frame.
    public static class Input
    {
        public static bool anyKeyDown, mouseDown;
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static int touchCount => touches.Length;
        /// <summary>
        /// Only button 0 can report a press here; Unity also reports presses of the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        internal static void Clear() { anyKeyDown = mouseDown = false; touches = new Touch[0]; }
    }

    public enum ScreenOrientation { Portrait, AutoRotation }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static ScreenOrientation orientation;
        public static bool autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true, autorotateToPortrait = true, autorotateToPortraitUpsideDown = true;
    }

    public static class Application
    {
        static string saves = "save";
        public static int targetFrameRate;
        /// <summary>
        /// Here dataPath can be set, and persistentDataPath defaults to a relative save folder that
        /// its getter creates; in Unity both are read-only and point at fixed locations.
        /// </summary>
        public static string dataPath = Assets();
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(saves); return saves; }
            set => saves = value;
        }

        /// <summary>
        /// This only sets Player.quit for the host to read; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => Player.quit = true;

        static string Assets()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets"))) return Path.Combine(d.FullName, "src", "Assets");
            return "Assets";
        }
    }

    public class TextAsset : Object { public string text; }
    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class Shader : Object { }

    public static class Resources
    {
        // dataPath/Resources/path with any extension.
        public static Object Load(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", path)), file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            // Only text and sound files load, so any other asset, such as an image, gives null
            // here; Unity also loads textures and sprites.
            foreach (string f in Directory.GetFiles(dir, file + ".*"))
                switch (Path.GetExtension(f))
                {
                    case ".json": case ".txt": return new TextAsset { name = file, text = File.ReadAllText(f) };
                    case ".wav": case ".ogg": case ".mp3": return new AudioClip { name = file };
                }
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    // An orthographic camera that looks along z.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// This picks the first active object with an enabled Camera; Unity returns the camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Player.objects.Find(o => o.activeInHierarchy && o.GetComponent<Camera>()?.enabled == true)?.GetComponent<Camera>();
        float scale => Screen.height / 2f / orthographicSize;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * scale + Screen.width / 2f, (p.y - c.y) * scale + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / scale + c.x, (p.y - Screen.height / 2f) / scale + c.y, p.z + c.z);
        }
    }

    // Its time runs on while it plays; enabling it plays it, as playOnAwake does.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying;

        public override bool enabled
        {
            get => base.enabled;
            set
            {
                if (value && !base.enabled) Play();
                if (!value) Stop();
                base.enabled = value;
            }
        }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0; }
    }

    public class SpriteRenderer : Component { public Color color = new Color(1, 1, 1, 1); }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices, normals;
        public Vector2[] uv;
        public int[] triangles;
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
        public Shader shader;
    }

    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh => mesh; }

    public class MeshRenderer : Component
    {
        public string sortingLayerName;
        public int sortingOrder;
        public Material material = new Material();
    }

    public class StateMachineBehaviour { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public class ExecuteInEditMode : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
