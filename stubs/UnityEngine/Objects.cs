// Stand-in for the Unity engine's object model (not the engine): game objects, components,
// transforms, behaviours and coroutines, textures and materials. The life cycle that Unity runs
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) is driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        /// <summary>
        /// Destroyed objects are only flagged: with no == overload here, a destroyed object still
        /// compares unequal to null, whereas in Unity it equals null.
        /// </summary>
        internal bool destroyed;

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>A copy of the object (a component's whole object) at the scene root.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
                return Engine.Instantiate(go, null) as T;
            var component = (Component)(Object)original;
            return Engine.Instantiate(component.gameObject, null).GetComponent(component.GetType()) as T;
        }

        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // An object of a prefab asset or one still being built: inactive, with no life cycle.
        internal bool inert;
        private bool _activeSelf = true;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool inert)
        {
            this.name = name;
            this.inert = inert;
            transform = new Transform();
            Attach(transform);
            if (!inert)
                Engine.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !inert && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        internal void SetActiveInert(bool value) { _activeSelf = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public List<T> GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (!includeInactive && !activeInHierarchy)
                return found;
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null)
                    AddComponent(require.type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour behaviour)
                Engine.Refresh(behaviour);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>
        /// Calls the named method without arguments on every behaviour of this object, as a
        /// button wired in the inspector does.
        /// </summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                var method = Engine.FindMethod(behaviour.GetType(), methodName);
                if (method != null)
                {
                    received = true;
                    method.Invoke(behaviour, null);
                }
            }
            // With no receiver this throws, where Unity only logs the error and the caller goes
            // on.
            if (!received)
                throw new InvalidOperationException("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// World position is the sum of the parents' local positions, ignoring their scale, while
        /// Unity's position also applies each parent's scale and rotation.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent
        {
            get { return _parent; }
            // Setting parent keeps localPosition, so the world position moves with the new parent,
            // unlike Unity's parent setter, which keeps the world position.
            set
            {
                if (_parent != null)
                    _parent.children.Remove(this);
                else
                    Engine.roots.Remove(gameObject);
                _parent = value;
                if (_parent != null)
                    _parent.children.Add(this);
                else if (!gameObject.inert)
                    Engine.roots.Add(gameObject);
                Engine.Refresh(gameObject);
            }
        }

        internal void SetParentInert(Transform value)
        {
            _parent = value;
            value.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// The child with this name, or the descendant at a path of names joined by '/'.
        /// </summary>
        public Transform FindChild(string name)
        {
            Transform current = this;
            foreach (var part in name.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines)
                coroutine.done = true;
            coroutines.Clear();
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitingFor;
        internal int yieldFrame;
        internal double resumeTime;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Engine.time; } }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Engine.DataPath; } }
    }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Texture2D : Object
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// A coordinate out of range throws or reads another row here, while Unity clamps or
        /// repeats it according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return _pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { _pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }
        public void SetPixels(Color[] colors) { colors.CopyTo(_pixels, 0); }
        public void Apply() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public GameObject[] GetRootGameObjects() { return Engine.roots.ToArray(); }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene is replaced at once, inside the call, whereas Unity loads it on the next
        /// frame.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }
    }
}
