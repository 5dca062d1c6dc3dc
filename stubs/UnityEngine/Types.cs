// Stand-in for the Unity engine (UnityEngine): vectors, random numbers, logging, on-screen text,
// screen, camera, sound, resources and saved settings, with only the members that are called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float sqrMagnitude { get { return x * x + y * y; } }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
    }

    /// <summary>Only the angles are kept; nothing here turns positions.</summary>
    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public static class Mathf {
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    }

    public static class Random {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int min, int max) { return rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback log;
        public static void RegisterLogCallback(LogCallback handler) { log = handler; }
        internal static void Log(string text) { if (log != null) log(text, "", LogType.Log); }
    }

    public static class Debug {
        public static void Log(object message) { Application.Log(message == null ? "Null" : message.ToString()); }
    }

    public static class GUILayout {
        /// <summary>Not Unity API: what Label drew in this frame's OnGUI.</summary>
        public static readonly List<string> labels = new List<string>();
        public static Vector2 BeginScrollView(Vector2 scroll) { return scroll; }
        public static void Label(string text) { labels.Add(text); }
        public static void EndScrollView() { }
    }

    public static class Gizmos {
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class Screen {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    /// <summary>An orthographic camera: orthographicSize world units from the screen's middle to its top.</summary>
    public class Camera : Behaviour {
        public float orthographicSize = 1;
        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 d = p - transform.position;
            return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            return transform.position + new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit, (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
        }
    }

    public class AudioClip : Object { }

    /// <summary>There is no sound device: it keeps what plays and the volume.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, playOnAwake = true, isPlaying;
        /// <summary>Not Unity API: the clip that PlayOneShot played last.</summary>
        public AudioClip lastOneShot;
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    /// <summary>Gives what the scene stand-in registered under a path, else null.</summary>
    public static class Resources {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { assets[path] = asset; }
        public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    /// <summary>Kept in a file, so values last from one start to the next; path is not Unity API.</summary>
    public static class PlayerPrefs {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
        static Dictionary<string, int> Read() {
            if (!File.Exists(path)) return new Dictionary<string, int>();
            return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }
        public static bool HasKey(string key) { return Read().ContainsKey(key); }
        public static int GetInt(string key) { int v; return Read().TryGetValue(key, out v) ? v : 0; }
        public static void SetInt(string key, int value) {
            Dictionary<string, int> all = Read();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine {
    /// <summary>An animation that draws nothing: after length seconds it sends endEvent, as its clip's end event would.</summary>
    public class Animation : MonoBehaviour {
        public float length;
        public string endEvent;
        float played;
        void Update() {
            played += Time.deltaTime;
            if (played < length || endEvent == null) return;
            SendMessage(endEvent);
            endEvent = null;
        }
    }
}
