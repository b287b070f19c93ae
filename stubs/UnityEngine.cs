// Stand-in for the Unity engine, which cannot run here and is not rebuilt: only the members that
// the game's scripts and the start call, with plain behaviour. This file: objects, components,
// scenes and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        // Takes effect at the end of the frame.
        public static void Destroy(Object o) => Engine.toDestroy.Add((GameObject)o);

        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();

        // The copy, with its components' fields and its children, joins the loaded scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.SetActive(original.activeSelf);
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal bool kept;

        // Joins the loaded scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        // Active objects only.
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        // Self first, then the children, active objects only.
        public T GetComponentInChildren<T>() where T : class =>
            !gameObject.activeInHierarchy ? null
            : GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
    }

    // Children move with their parent; rotation and scale do not carry over to them.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var worldPosition = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
            }
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // Direct children, inactive ones too.
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    /// <summary>
    /// The host's side: the scenes in build order, each a method that creates its objects, and the
    /// frame loop in Unity's order.
    /// </summary>
    public static class Engine
    {
        public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static int active = -1, toLoad = -1;
        private static double time, fixedTime;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static List<GameObject> Active() => objects.Where(g => g.activeInHierarchy).ToList();

        public static void Load(string name) => Load(BuildIndex(name));

        internal static int BuildIndex(string name) => scenes.FindIndex(s => s.name == name);

        // Drops every object but those kept by DontDestroyOnLoad, then builds the scene and wakes
        // it, so that a click never comes before its scripts have started.
        public static void Load(int buildIndex)
        {
            Drop(g => !Root(g).kept);
            Physics2D.touching.Clear();
            active = buildIndex;
            toLoad = -1;
            scenes[buildIndex].build();
            Wake();
        }

        // Takes the object and its children out of the scene, to be used by Instantiate.
        public static GameObject Prefab(GameObject prefab)
        {
            objects.RemoveAll(g => Root(g) == prefab);
            return prefab;
        }

        private static void Drop(Func<GameObject, bool> which)
        {
            foreach (var g in objects.Where(which))
                g.destroyed = true;
            objects.RemoveAll(g => g.destroyed);
        }

        private static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds * 60) && !quit; frame++)
                Frame();
        }

        // One frame at 60 frames a second.
        public static void Frame()
        {
            Wake();
            for (; fixedTime <= time; fixedTime += Time.fixedDeltaTime)
            {
                Time.time = (float)fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Update("FixedUpdate");
                Physics2D.Step();
            }
            Time.time = (float)time;
            Time.deltaTime = 1 / 60f;
            Update("Update");
            foreach (var g in toDestroy)
            {
                g.transform.parent = null;
                Drop(o => Root(o) == g);
            }
            toDestroy.Clear();
            if (toLoad >= 0)
                Load(toLoad);
            time += 1 / 60.0;
        }

        // Awake for each script not yet awake on an active object, then Start.
        private static void Wake()
        {
            foreach (var b in Behaviours())
                if (!b.awake && b.gameObject.activeInHierarchy)
                {
                    b.awake = true;
                    Send(b, "Awake");
                }
            foreach (var b in Behaviours())
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        private static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        private static void Update(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b.gameObject.activeInHierarchy)
                    Send(b, message);
        }

        // Calls the script's method of that name, if it has one; an exception is printed and the
        // loop goes on, as in Unity.
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name, int buildIndex);

    // A load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Count;

        public static Scene GetActiveScene() => GetSceneByBuildIndex(Engine.active);

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(Engine.scenes[buildIndex].name, buildIndex);

        public static void LoadScene(string name) => Engine.toLoad = Engine.BuildIndex(name);

        public static void LoadScene(int buildIndex) => Engine.toLoad = buildIndex;
    }
}
