// Stand-in for the Unity engine: objects, components, the frame loop, coroutines, scenes and
// resources. Unity is not rebuilt; this does only what the game scripts and the example host need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        /// <summary>
        /// Only a null reference is false here. Unity also treats a destroyed object as false.
        /// </summary>
        public static implicit operator bool(Object o) => (object)o != null;
        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (Type t in types) AddComponent(t);
        }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            inScene = scene;
            if (scene) Engine.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            if (inScene && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!inScene) return;
            List<GameObject> tree = Engine.Tree(this).ToList();
            // Deactivation stops the subtree's coroutines but calls no OnDisable, unlike Unity,
            // which calls OnDisable on each enabled script that leaves the hierarchy.
            if (was && !value) Engine.routines.FindAll(r => tree.Contains(r.owner.gameObject)).ForEach(r => r.Stop());
            if (!was && activeInHierarchy)
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (g.activeInHierarchy) Engine.Wake(c);
        }

        // Finds an active object by name or by the end of its path, as "ui(Clone)/0/btn".
        public static GameObject Find(string path) =>
            Engine.All().FirstOrDefault(g => g.activeInHierarchy && (Engine.Path(g) == path || Engine.Path(g).EndsWith("/" + path)));

        public void SendMessage(string method, object value = null)
        {
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                ParameterInfo[] p = m.GetParameters();
                m.Invoke(b, p.Length == 0 ? null : new[] { Convert.ChangeType(value, p[0].ParameterType) });
                // Stops at the first script that has the method, while Unity's SendMessage calls
                // it on every script of the object.
                return;
            }
            Console.WriteLine("SendMessage " + method + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        // What the renderer stand-in prints for this part, or null.
        internal virtual string Show() => null;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale;
        internal Transform p;
        internal List<Transform> children = new List<Transform>();

        public Transform parent => p;
        public Vector3 forward => rotation * Vector3.forward;
        // Rotation is kept per object; a child follows its parent's position only.
        public Vector3 position
        {
            get => p == null ? localPosition : p.position + localPosition;
            set => localPosition = p == null ? value : value - p.position;
        }

        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            if (p != null) p.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            p = parent;
            if (p != null) p.children.Add(this);
            else if (gameObject.inScene) Engine.roots.Add(gameObject);
            position = world;
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == n);
                if (t == null) return null;
            }
            return t;
        }

        public T[] GetComponentsInChildren<T>() =>
            Engine.Tree(gameObject).Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void InvokeRepeating(string method, float time, float repeatRate) =>
            Engine.invokes.Add(new Coroutine { owner = this, method = method, wake = Engine.now + time, rate = repeatRate });
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal double wake, rate;
        internal int frame;
        internal bool dead;

        internal void Stop()
        {
            dead = true;
            Engine.routines.Remove(this);
        }

        // Runs up to the next yield: WaitForSeconds waits game time, anything else one frame.
        internal void Step()
        {
            if (!routine.MoveNext()) { Stop(); return; }
            frame = Engine.frameCount + 1;
            wake = routine.Current is WaitForSeconds w ? Engine.now + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        private static System.Random r = new System.Random();
        public static void InitState(int seed) => r = new System.Random(seed);
        // The max is excluded, as in Unity's int form.
        public static int Range(int min, int max) => min < max ? r.Next(min, max) : min;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Takes the first active camera in hierarchy order. Unity's Camera.main is the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
    }

    public class Animator : Component
    {
        private string state = "";
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        /// <summary>
        /// The value is stored at once and dampTime is ignored, while Unity's damped SetFloat moves
        /// toward the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;
        public void Play(string stateName) => state = stateName;
        internal override string Show() => "anim=" + state + string.Concat(floats.Select(f => " " + f.Key + "=" + f.Value));
    }

    public class AudioClip : Object { }
    public class AudioListener : Component { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        private string played;
        /// <summary>
        /// Only records the clip's name for Show; no sound is played, unlike Unity.
        /// </summary>
        public void Play() => played = clip ? clip.name : null;
        internal override string Show() => played == null ? null : "sound=" + played;
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material() };
        internal override string Show() => "alpha=" + materials[0].color.a;
    }

    public static class Resources
    {
        private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // A prefab is a text file, a line an object: two spaces of indent a level, the name, then
        // component type names, "inactive" and a local position "x,y,z". A sound is a .wav file.
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object o)) return o;
            string f = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(f + ".prefab"))
            {
                List<GameObject> levels = new List<GameObject>();
                foreach (string line in File.ReadAllLines(f + ".prefab").Where(l => l.Trim() != ""))
                {
                    int level = (line.Length - line.TrimStart().Length) / 2;
                    string[] w = line.Trim().Split(' ');
                    GameObject g = new GameObject(w[0], false);
                    if (level > 0) Engine.Link(g, levels[level - 1].transform);
                    levels.RemoveRange(level, levels.Count - level);
                    levels.Add(g);
                    foreach (string s in w.Skip(1))
                    {
                        float[] v = s.Contains(',') ? s.Split(',').Select(float.Parse).ToArray() : null;
                        if (s == "inactive") g.activeSelf = false;
                        else if (v != null) g.transform.localPosition = new Vector3(v[0], v[1], v[2]);
                        else g.AddComponent(Engine.Type(s));
                    }
                }
                o = levels[0];
            }
            else if (File.Exists(f + ".wav")) o = new AudioClip { name = System.IO.Path.GetFileName(path) };
            return loaded[path] = o;
        }
    }

    public static class Application
    {
        public static int loadedLevel => Engine.level;
        public static void LoadLevel(int index) => Engine.pending = index;
    }

    // What the engine does around the scripts; the host drives it.
    public static class Engine
    {
        public static string[] scenes;
        public static Action<string> build;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>(), invokes = new List<Coroutine>();
        internal static double now;
        internal static int frameCount, level, pending = -1;

        // Replaces the whole scene with the one at index in the build order.
        public static void Load(int index)
        {
            level = index;
            pending = -1;
            routines.Clear();
            invokes.Clear();
            // Objects of the old scene are dropped without OnDisable or OnDestroy, which Unity
            // calls when it unloads a scene.
            roots.Clear();
            build(scenes[index]);
        }

        // One frame: Start where due, Update, coroutines, invokes, LateUpdate, then a scene load.
        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            now += dt;
            frameCount++;
            List<MonoBehaviour> live = All().SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live)
                if (!b.started && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live)
                if (b.started && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (Coroutine c in routines.ToArray())
                if (!c.dead && frameCount >= c.frame && now >= c.wake - 1e-6) c.Step();
            foreach (Coroutine c in invokes.ToArray())
                if (now >= c.wake - 1e-6) { c.wake += c.rate; Call(c.owner, c.method); }
            foreach (MonoBehaviour b in live)
                if (b.started && b.gameObject.activeInHierarchy) Call(b, "LateUpdate");
            if (pending >= 0) Load(pending);
        }

        // The renderer's stand-in: a line for each active object.
        public static void Show()
        {
            foreach (GameObject g in All().Where(g => g.activeInHierarchy))
                Console.WriteLine(Path(g) + " " + g.transform.position + string.Concat(g.components.Select(c => c.Show()).Where(s => s != null).Select(s => " " + s)));
        }

        internal static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree).ToList();
        internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        internal static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Call(MonoBehaviour b, string method)
        {
            for (System.Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, System.Type.EmptyTypes);
                if (m != null) { m.Invoke(b, null); return; }
            }
        }

        internal static System.Type Type(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => { try { return a.GetTypes(); } catch { return new System.Type[0]; } })
            .First(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));

        // Instantiate: copies names, transforms, active flags and a new component of each type,
        // then wakes the copy once the whole hierarchy exists.
        internal static GameObject Clone(GameObject original)
        {
            List<GameObject> copies = new List<GameObject>();
            GameObject root = Copy(original, null, copies);
            root.name += "(Clone)";
            roots.Add(root);
            copies.ForEach(g => g.inScene = true);
            foreach (GameObject g in copies)
                foreach (Component c in g.components.ToArray())
                    if (g.activeInHierarchy) Wake(c);
            return root;
        }

        internal static void Link(GameObject g, Transform parent)
        {
            g.transform.p = parent;
            parent.children.Add(g.transform);
        }

        private static GameObject Copy(GameObject o, Transform parent, List<GameObject> copies)
        {
            GameObject g = new GameObject(o.name, false) { activeSelf = o.activeSelf };
            copies.Add(g);
            g.transform.localPosition = parent == null ? o.transform.position : o.transform.localPosition;
            g.transform.rotation = o.transform.rotation;
            g.transform.localScale = o.transform.localScale;
            // Skip(1) leaves out the Transform the constructor already made. The new components
            // keep default field values, whereas Unity's Instantiate copies each component's
            // serialized fields.
            foreach (Component c in o.components.Skip(1)) g.AddComponent(c.GetType());
            if (parent != null) Link(g, parent);
            foreach (Transform c in o.transform.children) Copy(c.gameObject, g.transform, copies);
            return g;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// A name not in scenes gives index -1, which Frame treats as no pending load, so nothing
        /// happens. Unity logs an error instead.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.pending = Array.IndexOf(Engine.scenes, sceneName);
    }
}
