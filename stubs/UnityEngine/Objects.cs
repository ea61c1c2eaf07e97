// Stand-in for the Unity engine (not rebuilt): objects, components and behaviours, only the members
// that src/ and host/ call. Nothing is drawn and no motion is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool dead;

        public static Object Instantiate(Object original)
        {
            // Instantiate here accepts only a Prefab from Resources.Load and builds a new tree,
            // then runs Awake at once; Unity clones any object.
            var copy = ((Prefab)original).build();
            Engine.Wake();
            return copy;
        }

        /// <summary>
        /// Destruction happens at once, with children and components included; Unity delays it
        /// until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                Engine.Objects.Remove(go);
                foreach (var c in go.components) c.dead = true;
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            obj.dead = true;
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
    }

    class Prefab : Object
    {
        internal System.Func<GameObject> build;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag flips here; Unity also calls OnEnable or OnDisable, and Awake on
        /// behaviours that become active for the first time.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public void SendMessage(string methodName)
        {
            foreach (var b in GetComponents<MonoBehaviour>()) Engine.Call(b, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public override string ToString() => GetType().Name;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Vector3 euler;

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Keeps the world position, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        Vector3 Origin => parent == null ? Vector3.zero : parent.position;
        public Vector3 position { get => Origin + localPosition; set => localPosition = value - Origin; }
        public Vector3 eulerAngles { get => new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); set => euler = value; }
        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public override string ToString() => base.ToString() + (enabled ? "" : " off");
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Engine.now + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Engine.now + time, rate = repeatRate });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Objects.FirstOrDefault(o => o.tag == "MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// The point comes back unchanged in this stub, while Unity maps screen pixels to world
        /// space through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
