// Stand-in for the UnityEngine engine API (Unity 4.x): the object model the game uses. Engine objects
// compare equal to null once destroyed; game objects hold components (AddComponent, GetComponent,
// Find by name, Instantiate clones an object with its components); MonoBehaviour.StartCoroutine keeps
// the IEnumerator and EngineHost.RunCoroutines advances it each frame. Resources loads from the
// Resources/ folder beside RuntimeData/ (the engine builds that folder into the player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
        internal string name = "";
        internal bool destroyed;

        private static bool IsGone(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            if ((object)x != null && (object)y != null) return ReferenceEquals(x, y);
            return IsGone(x) && IsGone(y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsGone(exists); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>Destroys the object at once (the engine does it at the end of the frame).</summary>
        public static void Destroy(Object obj)
        {
            if (IsGone(obj)) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                GameObject.scene.Remove(go);
                foreach (Component c in go.components) c.destroyed = true;
            }
            else if (obj is Component comp && comp.gameObject != null) comp.gameObject.components.Remove(comp);
        }

        /// <summary>Copy of the object; a game object is copied with copies of all its components.</summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go)
            {
                GameObject copy = new GameObject(go.name + "(Clone)", false);
                foreach (Component c in go.components)
                {
                    Component cc = (Component)c.MemberwiseClone();
                    cc.gameObject = copy;
                    copy.components.Add(cc);
                }
                return copy;
            }
            return (Object)original.MemberwiseClone();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Camera camera { get { return gameObject.camera; } }
    }

    public class Behaviour : Component { }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitingFor;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now; EngineHost.RunCoroutines continues it each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this };
            co.stack.Push(routine);
            if (!Step(co)) running.Add(co);
            return co;
        }

        // Advances a routine until it yields something to wait for; true when it has finished.
        internal static bool Step(Coroutine co)
        {
            while (true)
            {
                if (co.owner == null) return co.done = true;
                if (co.waitingFor is WWW www && !www.isDone) return false;
                if (co.waitingFor is Coroutine inner && !inner.done) return false;
                co.waitingFor = null;
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Application.LogException(e); return co.done = true; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) return co.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = top.Current; // null, a WWW or a Coroutine: continue next frame at the earliest
                return false;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }

        public static GameObject Find(string name) { return scene.Find(g => g.name == name); }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public enum CameraClearFlags { SolidColor = 2 }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public float orthographicSize { get; set; }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }
    }

    public static class Resources
    {
        private static readonly string[] kinds = { ".ogg", ".wav", ".mp3", ".png" };

        /// <summary>The asset at Resources/path (any of .ogg .wav .mp3 .png), or null.</summary>
        public static Object Load(string path)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            foreach (string ext in kinds)
                if (File.Exists(basePath + ext)) return FromFile(basePath + ext);
            return null;
        }

        /// <summary>Every asset of the given type under Resources/path, subfolders included.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", path);
            List<Object> found = new List<Object>();
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    if (Array.IndexOf(kinds, Path.GetExtension(f).ToLowerInvariant()) >= 0)
                    {
                        Object o = FromFile(f);
                        if (systemTypeInstance.IsInstanceOfType(o)) found.Add(o);
                    }
            return found.ToArray();
        }

        private static Object FromFile(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            Object o = Path.GetExtension(file).ToLowerInvariant() == ".png" ? (Object)Texture2D.FromImage(data) : new AudioClip(data);
            o.name = Path.GetFileNameWithoutExtension(file);
            return o;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Log); }
    }
}
