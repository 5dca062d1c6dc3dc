// Stand-in for the Unity engine (UnityEngine), which can't be had or run here: only the members that
// src/ and the host call, with plain behaviour. A GameObject made with new stays outside the scene
// until Engine.Load puts its tree in; Instantiate puts the copy in the scene at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }
        internal bool destroyed;
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (Gone(a) && Gone(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        static bool Gone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static void Destroy(Object o) { if (o != null) Engine.doomed.Add(o); }
        public static T Instantiate<T>(T original) where T : Object {
            // Only a GameObject can be copied here: any other original fails the cast, unlike
            // Unity, which also instantiates components.
            GameObject copy = Engine.Clone((GameObject)(Object)original);
            Engine.Load(copy);
            return (T)(Object)copy;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; }
        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }
        public bool activeInHierarchy {
            get { return activeSelf && !destroyed && (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); }
        }
        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }
        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }
        /// <summary>
        /// Only an exact name is matched here, whereas Unity's GameObject.Find also takes a path of
        /// names split by '/'.
        /// </summary>
        public static GameObject Find(string name) { return Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
        /// <summary>
        /// A message that no component defines is ignored silently here, while Unity's SendMessage
        /// by default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string method, object arg = null) { foreach (Component c in components.ToArray()) Engine.Call(c, method, arg); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public void SendMessage(string method, object arg = null) { gameObject.SendMessage(method, arg); }
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component {
        bool on = true;
        internal bool awoken, started;
        public bool enabled {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine); }
    }

    public class Transform : Component {
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion rotation;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }
        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set {
                if (parent == null) { localPosition = value; return; }
                Vector3 d = value - parent.position, s = parent.lossyScale;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }
        /// <summary>Keeps the local position and scale (the callers set them right after).</summary>
        public void SetParent(Transform p) {
            // Unity's SetParent(p) keeps the world position by default and accepts null to move
            // the object to the root; here a null parent throws.
            if (parent != null) parent.children.Remove(this); else Engine.roots.Remove(gameObject);
            parent = p;
            p.children.Add(this);
        }
        /// <summary>A path of child names split by '/'; inactive children are found too.</summary>
        public Transform Find(string path) {
            Transform t = this;
            foreach (string n in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.name == n);
                if (t == null) return null;
            }
            return t;
        }
        public void Rotate(Vector3 euler) { rotation.eulerAngles += euler; }
    }

    /// <summary>Not Unity API: loads objects and runs frames for the host and the tests.</summary>
    public static class Engine {
        public const float dt = 0.02f;
        internal static double time;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        class Routine { public MonoBehaviour owner; public IEnumerator it; public double wake; }
        static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(), inside = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Empties the scene, the resources and the clock.</summary>
        public static void Reset() {
            roots.Clear(); doomed.Clear(); routines.Clear(); contacts.Clear(); inside.Clear();
            Resources.assets.Clear();
            time = 0;
        }

        /// <summary>Puts a tree in the scene: Awake and OnEnable on all of its active part.</summary>
        public static void Load(GameObject root) {
            roots.Add(root);
            if (root.activeSelf) Activate(root, true);
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, OnGUI, then the Destroy calls.</summary>
        public static void Frame() {
            // Every frame advances by a fixed 0.02 s and runs FixedUpdate exactly once, and there
            // is no LateUpdate; in Unity deltaTime varies, and FixedUpdate may run zero or several
            // times in a frame.
            time += dt;
            foreach (Behaviour b in Live<Behaviour>())
                if (b.enabled && !b.started && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
            Each("FixedUpdate");
            Physics2D.Step(contacts, inside);
            Each("Update");
            foreach (Routine r in routines.ToArray())
                if (r.wake <= time + 1e-6 && routines.Remove(r)) Next(r);
            GUILayout.labels.Clear();
            Each("OnGUI");
            foreach (Object o in doomed.ToArray()) Sweep(o);
            doomed.Clear();
        }

        public static void Run(double seconds) { for (double t = 0; t < seconds - 1e-6; t += dt) Frame(); }

        internal static List<GameObject> All() {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) Walk(r.transform, list, false);
            return list;
        }
        static void Walk(Transform t, List<GameObject> list, bool activeOnly) {
            list.Add(t.gameObject);
            foreach (Transform c in t.children) if (!activeOnly || c.gameObject.activeSelf) Walk(c, list, activeOnly);
        }
        internal static List<T> Live<T>() where T : Component {
            return All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        }
        static void Each(string message) {
            foreach (Behaviour b in Live<Behaviour>())
                if (b.enabled && b.started && b.gameObject.activeInHierarchy) Call(b, message);
        }

        /// <summary>Calls a message by name, private ones too; nothing happens where the class has none.</summary>
        internal static void Call(Component c, string name, object arg = null) {
            MethodInfo m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal static void Wake(Component c) {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject g, bool on) {
            List<GameObject> tree = new List<GameObject>();
            Walk(g.transform, tree, true);
            List<Component> comps = tree.SelectMany(o => o.components).ToList();
            if (on) {
                foreach (Component c in comps) if (c.gameObject.activeInHierarchy) Wake(c);
                return;
            }
            foreach (Behaviour b in comps.OfType<Behaviour>()) if (b.awoken && b.enabled) Call(b, "OnDisable");
            routines.RemoveAll(r => comps.Contains(r.owner));
        }

        static void Sweep(Object o) {
            if (o.destroyed) return;
            Component c = o as Component;
            // Destroying a Transform removes its whole GameObject here, whereas Unity refuses to
            // destroy a Transform.
            if (c != null && !(c is Transform)) { c.destroyed = true; c.gameObject.components.Remove(c); return; }
            GameObject g = c != null ? c.gameObject : (GameObject)o;
            if (g.activeInHierarchy) Activate(g, false);
            List<GameObject> tree = new List<GameObject>();
            Walk(g.transform, tree, false);
            foreach (GameObject x in tree) { x.destroyed = true; foreach (Component k in x.components) k.destroyed = true; }
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else roots.Remove(g);
        }

        internal static GameObject Clone(GameObject src) {
            // The copy keeps the source's name, unlike Unity, which appends "(Clone)".
            GameObject g = new GameObject(src.name) { tag = src.tag };
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            g.transform.rotation = src.transform.rotation;
            foreach (Component c in src.components.Where(c => !(c is Transform))) {
                // MemberwiseClone makes a shallow copy: list fields stay shared with the original,
                // and references into the copied tree still point at the original. Unity instead
                // copies serialized lists and remaps such references to the copy.
                Component k = c.Copy();
                k.gameObject = g;
                Behaviour b = k as Behaviour;
                if (b != null) b.awoken = b.started = false;
                g.components.Add(k);
            }
            foreach (Transform child in src.transform.children) Clone(child.gameObject).transform.SetParent(g.transform);
            g.SetActive(src.activeSelf);
            return g;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator it) { Next(new Routine { owner = owner, it = it }); }
        static void Next(Routine r) {
            if (!r.it.MoveNext()) return;
            WaitForSeconds w = r.it.Current as WaitForSeconds;
            r.wake = time + (w != null ? w.seconds : 1e-3);
            routines.Add(r);
        }
    }

    public class WaitForSeconds {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspector : Attribute { }

    public static class Time {
        public static float deltaTime { get { return Engine.dt; } }
    }
}

namespace UnityEngine.UI { }
namespace UnityEngine.SceneManagement { }
