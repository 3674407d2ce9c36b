// Stand-in for the Unity engine's values and services (UnityEngine): vectors, rotations, time, random
// numbers, the log, PlayerPrefs, colliders, the inspector attributes and the device's screen, browser and
// speaker, which print what a phone would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * MathF.PI / 360f;
            float scale = MathF.Sin(half) / MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            return new Quaternion(axis.x * scale, axis.y * scale, axis.z * scale, MathF.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", x, y, z, w);
    }

    public static class Time
    {
        internal const float frameLength = 1f / 60f;
        internal static float time;

        public static float timeScale = 1f;

        /// <summary>
        /// Every frame lasts exactly 1/60 s scaled by timeScale here; Unity measures the real frame
        /// time.
        /// </summary>
        public static float deltaTime => frameLength * timeScale;
    }

    public static class Random
    {
        static readonly System.Random numbers = new System.Random();

        public static int Range(int min, int max) => numbers.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("[browser] opens " + url);
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    // Kept in PlayerPrefs.txt in the working folder: read at first use, written by Save.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        /// <summary>
        /// Only whole numbers are kept; Unity's PlayerPrefs also keep floats and strings.
        /// </summary>
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>
        /// Prefs reach the file only through Save here; Unity also writes them when the application
        /// quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));

        public static void DeleteAll() => Values.Clear();
    }

    public class Collider : Component { }

    public class Collision
    {
        public Collider collider;
    }

    // The speaker is a device: this stand-in prints what plays and stops.
    public class AudioSource : Component
    {
        public void Play() => Console.WriteLine("[audio] " + name + " plays");

        public void Stop() => Console.WriteLine("[audio] " + name + " stops");
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
