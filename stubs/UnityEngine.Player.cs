// Stand-in for the Unity engine (namespace UnityEngine): input, screen, time, application and
// console, and blank placeholders for what is drawn or heard (audio writes what it plays).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode key;

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>
        /// Only one key can be down per frame here; Unity reports each key pressed in that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return Input.key == key; }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes; Unity reads the real display size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime { get { return 0.02f; } }

        public static float time { get { return (float)Engine.clock; } }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static string identifier = "";

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void Quit() { Engine.quit = true; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        /// <summary>
        /// Writes to standard output just as Log does; Unity marks the entry as an error.
        /// </summary>
        public static void LogError(object message) { Console.WriteLine(message); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Behaviour
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger set.</summary>
        public string trigger { get; private set; }

        public void SetTrigger(string name) { trigger = name; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Engine.objects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera")).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    // Plays nothing; time runs on with the game clock while a clip plays.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        float offset;
        double startedAt;

        /// <summary>
        /// Stays true after Play, as no clip length is known; Unity's turns false when a clip that
        /// does not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public float time
        {
            get { return isPlaying ? offset + (float)(Engine.clock - startedAt) : offset; }
            set
            {
                offset = value;
                startedAt = Engine.clock;
            }
        }

        public void Play()
        {
            offset = time;
            startedAt = Engine.clock;
            isPlaying = true;
            Debug.Log(string.Format("{0}: play {1} from {2:0.##} s", name, clip.name, offset));
        }

        public void PlayOneShot(AudioClip clip) { Debug.Log(name + ": play " + clip.name); }
    }
}
