// Stand-in for the Unity engine's static services (Time, Input, Screen, GUI, PlayerPrefs, Debug, Application,
// Resources, AudioListener, Physics) and its components and assets (audio, animation, physics bodies,
// cameras, particles, meshes, textures, sprites): plain, with no renderer, audio output or physics integration.
// What would be drawn or heard is kept as state; a sound that plays prints the name of its object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        public static float time => (float)now;
        public static float unscaledTime => (float)real;
        public static float realtimeSinceStartup => (float)real;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets a key down, or touches, for the next frame only.</summary>
    public static class Input
    {
        public static string keyDown;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool GetKeyDown(string name) => keyDown == name;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class GUI
    {
        public static Color color = new Color(1, 1, 1, 1);
        public static void DrawTexture(Rect position, Texture2D image) { }
    }

    public enum EventType { Layout, Repaint }

    /// <summary>The GUI event being handled: each frame the player loop sends a layout, then a repaint.</summary>
    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; internal set; }
    }

    /// <summary>Lives in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int loadedLevel => PlayerLoop.sceneIndex;
        public static string loadedLevelName => PlayerLoop.scenes[PlayerLoop.sceneIndex].name;
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(int index) => PlayerLoop.Request(index);
    }

    /// <summary>The build ships no Resources folder, so nothing is found.</summary>
    public static class Resources
    {
        public static Object Load(string path) => null;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("Sound plays: " + gameObject.name);
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string state;
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
    }

    /// <summary>Holds what the scripts set; forces are not integrated.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public void AddForce(Vector3 force) { }
    }

    public class Collider : Component { }

    public class Collision { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying;

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.isPlaying = true;
        }

        public void Stop() => isPlaying = false;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public enum TextureFormat { RGBA32 }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture2D : Object
    {
        Color32[] pixels;
        public int width { get; }
        public int height { get; }
        public TextureWrapMode wrapMode;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        /// <summary>There is no GPU copy to upload to.</summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
}
