// Stand-in for the Unity engine (not rebuilt): the player loop, for host/ to drive. It registers scene
// builders and prefabs, loads scenes, runs frames, reports contacts and lists the scene's live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static string PrefsFile = "playerprefs.txt";

        internal class Invocation { public MonoBehaviour target; public string method; public double due; public float rate; }
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static double now;
        internal static bool pressed;

        /// <summary>A fresh start: every object goes, those kept across loads too, then the scene loads.</summary>
        public static void Boot(int scene)
        {
            foreach (var o in Objects.ToList()) Object.Destroy(o);
            invokes.Clear();
            routines.Clear();
            Time.timeScale = 1;
            Input.mousePosition = Vector3.zero;
            Application.LoadLevel(scene);
        }

        internal static void Load(int scene)
        {
            foreach (var o in Objects.ToList()) if (!Root(o).kept) Object.Destroy(o);
            Application.loadedLevel = scene;
            Console.WriteLine("scene " + scene + " loaded");
            Scenes[scene]();
            Wake();
        }

        static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

        internal static void Wake()
        {
            foreach (var b in Behaviours(false).Where(b => !b.awake))
                if (Runs(b, false)) { b.awake = true; Call(b, "Awake"); }
        }

        static List<MonoBehaviour> Behaviours(bool enabledOnly) =>
            Objects.ToList().SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => Runs(b, enabledOnly)).ToList();

        static bool Runs(MonoBehaviour b, bool enabledOnly) => !b.dead && (b.enabled || !enabledOnly) && b.gameObject.activeInHierarchy;

        /// <summary>One frame: Starts, Updates, due Invokes, then coroutines waiting for the frame's end.</summary>
        public static void Frame(float dt, bool press = false)
        {
            pressed = press;
            Time.deltaTime = dt * Time.timeScale;
            now += Time.deltaTime;
            foreach (var b in Behaviours(true).Where(b => !b.started))
            {
                if (!Runs(b, true)) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine && routine.MoveNext()) routines.Add((b, routine));
            }
            foreach (var b in Behaviours(true)) if (b.started && Runs(b, true)) Call(b, "Update");
            for (Invocation i; (i = invokes.Where(x => x.due <= now + 1e-6).OrderBy(x => x.due).FirstOrDefault()) != null;)
            {
                if (i.rate > 0 && !i.target.dead) i.due += i.rate; else invokes.Remove(i);
                if (!i.target.dead) Call(i.target, i.method);
            }
            // Only a Start that returns an IEnumerator becomes a coroutine here, and it resumes
            // once per frame after Invokes whatever it yields; Unity also runs StartCoroutine and
            // waits for the yielded instruction.
            foreach (var r in routines.ToList()) if (r.owner.dead || !r.routine.MoveNext()) routines.Remove(r);
            pressed = false;
        }

        /// <summary>A and B touch: OnCollisionEnter2D on the behaviours of both.</summary>
        public static void Contact(GameObject a, GameObject b)
        {
            foreach (var m in a.GetComponents<MonoBehaviour>()) if (!m.dead) Call(m, "OnCollisionEnter2D", new Collision2D { gameObject = b });
            foreach (var m in b.GetComponents<MonoBehaviour>()) if (!m.dead) Call(m, "OnCollisionEnter2D", new Collision2D { gameObject = a });
        }

        internal static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
    }
}
