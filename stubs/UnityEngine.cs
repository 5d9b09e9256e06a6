// Stand-in for the Unity engine (not Unity itself): the objects, components, coroutines and frame
// loop that the game's scripts and the console player use, with no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        static int lastId;
        readonly int id = ++lastId;
        public virtual string name { get; set; }
        public int GetInstanceID() { return id; }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class GameObject : Object {
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name) {
            this.name = name;
            // Every object made here gets a RectTransform, whereas Unity gives a plain Transform
            // to a GameObject made with new. Scene.Fill relies on this when it stores a transform
            // in a RectTransform field.
            transform = AddComponent<RectTransform>();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) {
                Engine.behaviours.Add(behaviour);
                if (activeInHierarchy) behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public void SetActive(bool value) {
            var was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Propagate(!was);
        }

        // Called on an object whose place in the hierarchy went from inactive to active or back.
        internal void Propagate(bool active) {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                if (active) behaviour.Activate(); else behaviour.Deactivate();
            }
            foreach (var child in transform.children.ToArray()) {
                if (child.gameObject.activeSelf) child.gameObject.Propagate(active);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localPosition { get; set; }

        public void SetParent(Transform newParent) {
            var was = gameObject.activeInHierarchy;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (was != gameObject.activeInHierarchy) gameObject.Propagate(!was);
        }

        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Searches only direct children, by exact name; Unity's Find also follows a path such as
        /// "a/b" down to grandchildren.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component {
        /// <summary>
        /// Setting enabled here only stores the flag and sends no OnEnable or OnDisable, unlike
        /// Unity, which sends them when enabled changes on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running routine: a stack of nested IEnumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction {
        static readonly object nextFrame = new object();
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        int yieldFrame;
        float resumeTime;
        internal bool done;

        internal Coroutine(IEnumerator routine) { stack.Push(routine); }

        bool Ready() {
            if (waitingFor is WaitForSeconds) return Time.time >= resumeTime;
            if (waitingFor is Coroutine other) return other.done;
            return Engine.frameCount > yieldFrame;
        }

        // Runs the routine until it waits for something that has not come yet, ends, or is stopped.
        internal void Step() {
            while (!done) {
                if (waitingFor != null && !Ready()) return;
                waitingFor = null;
                var top = stack.Peek();
                if (!top.MoveNext()) {
                    if (done) return;
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (done) return;
                var current = top.Current;
                if (current is IEnumerator nested) {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current ?? nextFrame;
                yieldFrame = Engine.frameCount;
                if (current is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        readonly List<Coroutine> coroutines = new List<Coroutine>();
        bool awoken;
        internal bool started;

        // Unity calls its messages by name, public or not, declared here or on a base class.
        internal void Send(string message) {
            var type = GetType();
            if (!messages.TryGetValue((type, message), out var method)) {
                for (var t = type; t != null && method == null; t = t.BaseType) {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            method?.Invoke(this, null);
        }

        internal void Activate() {
            if (!awoken) {
                awoken = true;
                Send("Awake");
            }
            if (enabled) Send("OnEnable");
        }

        internal void Deactivate() {
            if (enabled) Send("OnDisable");
            StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Console.WriteLine($"Coroutine couldn't be started because {name} is inactive");
                return null;
            }
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() {
            foreach (var coroutine in coroutines) coroutine.done = true;
            coroutines.Clear();
        }

        internal void RunCoroutines() {
            foreach (var coroutine in coroutines.ToArray()) coroutine.Step();
            coroutines.RemoveAll(c => c.done);
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>The host's frame loop, which Unity runs by itself: not part of Unity's API.</summary>
    public static class Engine {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int frameCount;

        /// <summary>Forgets every behaviour and starts the clock again, for a new scene.</summary>
        public static void Reset() {
            behaviours.Clear();
            Time.time = 0;
            frameCount = 0;
        }

        public static void Frame(float deltaTime) {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var b in behaviours.ToArray()) {
                if (b.isActiveAndEnabled && !b.started) {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (var b in behaviours.ToArray()) {
                if (b.isActiveAndEnabled) b.Send("Update");
            }
            foreach (var b in behaviours.ToArray()) b.RunCoroutines();
        }

        internal static bool Holds(MonoBehaviour behaviour) { return behaviours.Contains(behaviour); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// Prints up to two decimals and drops trailing zeros, giving (1, 1, 1) and (0.5, 0.5,
        /// 0.5). Unity prints a fixed number of decimals, and the tests compare against this
        /// format.
        /// </summary>
        public override string ToString() { return $"({x:0.##}, {y:0.##}, {z:0.##})"; }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Color32 {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip { get; set; }
        // It prints what it plays, since there is no sound here.
        public void Play() { Console.WriteLine($"sound {name}: play {clip?.name}"); }
        public void Stop() { Console.WriteLine($"sound {name}: stop"); }
        public void PlayOneShot(AudioClip oneShot) { Console.WriteLine($"sound {name}: play {oneShot?.name}"); }
    }
}

namespace UnityEngine.SceneManagement {
    // Only so that the scripts' `using UnityEngine.SceneManagement;` compiles: no scene is loaded.
    public static class SceneManager { }
}
