// Stand-in for the Unity engine's value types, device (screen, input, OS), renderers, audio and
// resources: only the members the app's scripts call. The player sets the device's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public record struct Color(float r, float g, float b, float a = 1f);

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static Logger logger = new Logger();

        public static void Log(object message)
        {
            if (logger.logEnabled) Console.WriteLine(message);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    // The phone's OS: OpenURL and Quit print what the OS would do.
    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "StickersApp");
        public static string identifier = "com.stickers.example";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quit;

        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath).FullName;
            // Settable here but read-only in Unity; each read creates the folder if it is missing.
            set => dataPath = value;
        }

        public static void OpenURL(string url) => Console.WriteLine("[OS] open " + url);

        public static void Quit()
        {
            Console.WriteLine("[OS] quit");
            quit = true;
        }
    }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path) => Console.WriteLine("[Handheld] full screen movie " + path);
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static KeyCode keyDown;

        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    // Looks straight down on the ground plane from its position, 100 pixels to a unit.
    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first camera on an active object, ignoring the MainCamera tag and the enabled
        /// flag that Unity checks.
        /// </summary>
        public static Camera main => Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            // A fixed top-down mapping that ignores rotation and field of view; z is the camera's
            // height above the point.
            return new Vector3(Screen.width / 2f + (p.x - c.x) * 100, Screen.height / 2f + (p.z - c.z) * 100, c.y - p.y);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / 100, c.y - s.z, c.z + (s.y - Screen.height / 2f) / 100);
        }
    }

    public class MeshRenderer : Behaviour { }

    public class SpriteRenderer : Behaviour { }

    public class SkinnedMeshRenderer : Behaviour { }

    public class BoxCollider : Behaviour { }

    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        double end = -1;
        public bool isPlaying => Engine.time < end;

        public void Play() => end = Engine.time + (clip?.length ?? 0);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public class Coroutine { }

    // Prefabs the player registers under a path; they take no part in the frame loop.
    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, GameObject prefab)
        {
            assets[path] = prefab;
            foreach (var g in Engine.Walk(prefab)) Engine.objects.Remove(g);
        }

        public static Object Load(string path) => assets.GetValueOrDefault(path);

        /// <summary>
        /// Does nothing, where Unity frees assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
