// Stand-in for the Unity engine (not rebuilt): vectors, time, input, physics pieces, sound, prefs and
// the player's statics, only the members that src/ and host/ call. Sounds, URLs and logs are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => "(" + Number(x) + ", " + Number(y) + ")";
        internal static string Number(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => ((Vector2)this).ToString();
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.pressed;
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    public static class Application
    {
        public static int loadedLevel;
        public static void LoadLevel(int index) => Engine.Load(index);
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    public static class Resources
    {
        /// <summary>
        /// The type argument is ignored, and a registered name yields a Prefab that builds a fresh
        /// tree; Unity loads a stored asset of that type from a Resources folder.
        /// </summary>
        public static Object Load(string path, Type type) =>
            Engine.Prefabs.TryGetValue(path, out var build) ? new Prefab { name = path, build = build } : null;
    }

    /// <summary>Kept as key=value lines in Engine.PrefsFile, so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// The whole file is read on every call, and SetInt rewrites it at once; Unity keeps prefs
        /// in memory until PlayerPrefs.Save or quit. A missing key gives 0, as in Unity.
        /// </summary>
        static Dictionary<string, int> Read() => File.Exists(Engine.PrefsFile)
            ? File.ReadAllLines(Engine.PrefsFile).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(Engine.PrefsFile, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: the enabled 1 x 1 box collider of an active object that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider2D>()).FirstOrDefault(c =>
                c != null && c.enabled && Math.Abs(c.transform.position.x - origin.x) <= 0.5f && Math.Abs(c.transform.position.y - origin.y) <= 0.5f)
        };
    }

    public class RaycastHit2D { public BoxCollider2D collider; }
    public class Collision2D { public GameObject gameObject; }
    public class BoxCollider2D : Behaviour { }
    public class SpringJoint2D : Behaviour { }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePosition = 3, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1;
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;

        /// <summary>One 50 Hz step of the force on a body of mass 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f;

        public override string ToString() => (isKinematic ? "kinematic" : "dynamic") + " gravity " + Vector2.Number(gravityScale)
            + " velocity " + velocity + (constraints == RigidbodyConstraints2D.None ? "" : " frozen " + constraints);
    }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool useMotor;
        public override string ToString() => base.ToString() + (useMotor ? " motor" : "");
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public override string ToString() => "sprite " + sprite?.name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public void Play() => Console.WriteLine("sound: " + clip.name + ", volume " + volume);
        public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("sound: " + oneShot.name + ", volume " + volume);
        public override string ToString() => "volume " + volume;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class WaitForEndOfFrame { }
}
