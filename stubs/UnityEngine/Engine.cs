// Stand-in for the Unity engine's player loop (not the engine): the scene and its life cycle,
// frames, coroutines, prefab instancing, Resources and PlayerPrefs. Scenes and prefabs are plain
// data files (Scenes/NAME.scene, Resources/PATH.prefab): one line an object,
// "PATH: Component Component key=value", PATH being names joined by '/' ("." is a prefab's root).
// A [SerializeField] or public GameObject or component field left unset gets a child object named
// after the field, carrying a component of the field's type, as a prefab would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static string sceneName;
        internal static double time;
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly List<Exception> _errors = new List<Exception>();

        public static int frameCount { get; private set; }

        /// <summary>The folder that holds Scenes/ and Resources/.</summary>
        public static string ContentPath { get; set; } = AppContext.BaseDirectory;

        /// <summary>The program's data folder (Application.persistentDataPath).</summary>
        public static string DataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GolfRange");

        public static IList<GameObject> Roots { get { return roots.ToList(); } }

        #region Frames and life cycle

        /// <summary>
        /// One frame: Start for behaviours not yet started, Update for every live behaviour, then
        /// the coroutines whose wait is over.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            time += deltaTime;

            var behaviours = LiveBehaviours();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.live)
                    Call(behaviour, "Update");
            }
            foreach (var coroutine in LiveBehaviours().SelectMany(b => b.coroutines).ToList())
            {
                if (!coroutine.done && coroutine.owner.live && IsReady(coroutine))
                    Advance(coroutine);
            }
        }

        /// <summary>The exceptions that behaviours threw since the last call, as the console logs them.</summary>
        public static List<Exception> TakeErrors()
        {
            var errors = _errors.ToList();
            _errors.Clear();
            return errors;
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return roots.ToList().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).Where(b => b.live).ToList();
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
                Refresh(behaviour);
        }

        internal static void Refresh(MonoBehaviour behaviour)
        {
            bool active = !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.live)
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                    if (behaviour.live || !behaviour.gameObject.activeInHierarchy)
                        return;
                }
                behaviour.live = true;
                Call(behaviour, "OnEnable");
            }
            else if (!active && behaviour.live)
            {
                behaviour.live = false;
                behaviour.StopAllCoroutines();
                Call(behaviour, "OnDisable");
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (_methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (found != null)
                    break;
            }
            return _methods[key] = found;
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            var method = FindMethod(behaviour.GetType(), message);
            if (method == null)
                return;
            try
            {
                // Only parameterless methods are found, and a Start declared as IEnumerator has
                // its returned iterator discarded here, so its body never runs past creation,
                // unlike Unity, which runs such a Start as a coroutine.
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            _errors.Add(e);
            Console.Error.WriteLine(e);
        }

        /// <summary>
        /// Destruction takes effect at once, inside the call, whereas Unity's Object.Destroy waits
        /// until the end of the current frame before the object goes.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null || obj.destroyed)
                return;
            var go = obj as GameObject;
            var behaviours = go != null ? go.GetComponentsInChildren<MonoBehaviour>(true) : new List<MonoBehaviour>();
            if (go != null)
            {
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                else
                    roots.Remove(go);
                foreach (var component in go.GetComponentsInChildren<Component>(true))
                    component.destroyed = component.gameObject.destroyed = true;
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                if (component is MonoBehaviour behaviour)
                    behaviours.Add(behaviour);
            }
            obj.destroyed = true;
            foreach (var behaviour in behaviours)
            {
                if (behaviour.live)
                {
                    behaviour.live = false;
                    behaviour.StopAllCoroutines();
                    Call(behaviour, "OnDisable");
                }
                if (behaviour.awoken)
                    Call(behaviour, "OnDestroy");
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Report(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            owner.coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static bool IsReady(Coroutine coroutine)
        {
            if (coroutine.waitingFor is Coroutine inner)
                return inner.done;
            if (coroutine.waitingFor is WaitForSeconds)
                return time + 1e-6 >= coroutine.resumeTime;
            // Any other yielded value, WaitForEndOfFrame included, resumes on the next frame after
            // Update, unlike Unity, where WaitForEndOfFrame resumes at the end of the same frame.
            return frameCount > coroutine.yieldFrame;
        }

        private static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutine.done = true;
                coroutine.owner.coroutines.Remove(coroutine);
                return;
            }
            coroutine.waitingFor = coroutine.routine.Current;
            coroutine.yieldFrame = frameCount;
            if (coroutine.waitingFor is WaitForSeconds wait)
                coroutine.resumeTime = time + wait.seconds;
        }

        #endregion

        #region Scenes, prefabs and instancing

        /// <summary>
        /// Destroys the objects of the current scene and builds the named one from Scenes/NAME.scene.
        /// </summary>
        public static void LoadScene(string name)
        {
            string file = Path.Combine(ContentPath, "Scenes", name + ".scene");
            if (!File.Exists(file))
                throw new FileNotFoundException("Scene '" + name + "' couldn't be loaded: it is not in the build", file);
            foreach (var root in roots.ToList())
                Destroy(root);
            sceneName = name;
            var tops = new List<GameObject>();
            Build(File.ReadAllLines(file), null, tops);
            foreach (var top in tops)
                Wake(top);
        }

        internal static Object LoadResource(string path, Type type)
        {
            string file = Path.Combine(ContentPath, "Resources", path);
            if (type == typeof(GameObject))
            {
                if (!_prefabs.TryGetValue(path, out var prefab) && File.Exists(file + ".prefab"))
                {
                    prefab = new GameObject(Path.GetFileName(path), true);
                    Build(File.ReadAllLines(file + ".prefab"), prefab, null);
                    _prefabs[path] = prefab;
                }
                return prefab;
            }
            if (type == typeof(Material) && File.Exists(file + ".mat"))
                return new Material { name = Path.GetFileName(path) };
            // Any type but GameObject and Material gives null here, even when a file exists, where
            // Unity would load a matching asset such as a texture.
            return null;
        }

        /// <summary>A copy of the object and its children under the parent, as Object.Instantiate makes it.</summary>
        public static GameObject Instantiate(GameObject original, GameObject parent)
        {
            var map = new Dictionary<Object, Object>();
            // Every copy keeps the original's name, while Unity's Instantiate appends "(Clone)" to
            // the name of the copy's root.
            var copy = CloneTree(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, (Component)pair.Value, map);
            }
            if (parent != null)
                copy.transform.SetParentInert(parent.transform);
            Wake(copy);
            return copy;
        }

        private static void Wake(GameObject top)
        {
            foreach (var t in top.GetComponentsInChildren<Transform>(true))
                t.gameObject.inert = false;
            if (top.transform.parent == null)
                roots.Add(top);
            Refresh(top);
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true);
            go.SetActiveInert(source.activeSelf);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParentInert(go.transform);
            return go;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    continue;
                object value = field.GetValue(source);
                // An array field, or any other reference that is neither an Object nor a generic
                // list, ends up shared by original and copy, where Unity's Instantiate gives the
                // copy its own copy of serialized data.
                if (value is Object obj && map.TryGetValue(obj, out var mapped))
                    value = mapped;
                else if (value is IList list && field.FieldType.IsGenericType)
                    value = Activator.CreateInstance(field.FieldType, list);
                field.SetValue(target, value);
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly)
                        yield return field;
                }
            }
        }

        /// <summary>
        /// Builds the objects that the lines name, under the prefab root, or as scene roots added to
        /// tops; then fills the unset fields of every component.
        /// </summary>
        private static void Build(string[] lines, GameObject prefabRoot, List<GameObject> tops)
        {
            foreach (var raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int colon = line.IndexOf(": ", StringComparison.Ordinal);
                string path = colon < 0 ? line.TrimEnd(':') : line.Substring(0, colon);
                var go = Ensure(prefabRoot, tops, path);
                var tokens = colon < 0 ? new List<string>() : Tokenize(line.Substring(colon + 2));
                foreach (var token in tokens.Where(t => !t.Contains('=')))
                {
                    var type = FindType(token);
                    if (go.GetComponent(type) == null)
                        go.AddComponent(type);
                }
                foreach (var token in tokens.Where(t => t.Contains('=')))
                {
                    int eq = token.IndexOf('=');
                    Set(go, token.Substring(0, eq), token.Substring(eq + 1));
                }
            }
            var all = prefabRoot != null ? new List<GameObject> { prefabRoot } : tops.ToList();
            foreach (var top in all)
            {
                foreach (var component in top.GetComponentsInChildren<Component>(true))
                    Fill(component, 0);
            }
        }

        private static GameObject Ensure(GameObject prefabRoot, List<GameObject> tops, string path)
        {
            if (path == ".")
                return prefabRoot;
            var parts = path.Split('/');
            GameObject current = prefabRoot;
            foreach (var part in parts)
            {
                Transform found = current == null ? tops.FirstOrDefault(t => t.name == part)?.transform : current.transform.FindChild(part);
                if (found == null)
                {
                    var created = new GameObject(part, true);
                    if (current == null)
                        tops.Add(created);
                    else
                        created.transform.SetParentInert(current.transform);
                    found = created.transform;
                }
                current = found.gameObject;
            }
            return current;
        }

        private static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            var token = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '"')
                    quoted = !quoted;
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (token.Length > 0)
                        tokens.Add(token.ToString());
                    token.Clear();
                }
                else
                    token.Append(c);
            }
            if (token.Length > 0)
                tokens.Add(token.ToString());
            return tokens;
        }

        private static Type FindType(string name)
        {
            var type = typeof(Component).Assembly.GetTypes()
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
            if (type == null)
                throw new InvalidDataException("No component type " + name);
            return type;
        }

        private static void Set(GameObject go, string key, string value)
        {
            if (key == "active")
            {
                go.SetActiveInert(bool.Parse(value));
                return;
            }
            if (key == "position")
            {
                var xyz = value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                go.transform.localPosition = new Vector3(xyz[0], xyz[1], xyz[2]);
                return;
            }
            foreach (var component in go.components)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
                for (var t = component.GetType(); t != null; t = t.BaseType)
                {
                    var field = t.GetField(key, flags | BindingFlags.DeclaredOnly);
                    if (field != null)
                    {
                        field.SetValue(component, Parse(value, field.FieldType));
                        return;
                    }
                    var property = t.GetProperty(key, flags | BindingFlags.DeclaredOnly);
                    if (property != null && property.CanWrite)
                    {
                        property.SetValue(component, Parse(value, property.PropertyType));
                        return;
                    }
                }
            }
            throw new InvalidDataException("No setting " + key + " on " + go.name);
        }

        private static object Parse(string value, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static void Fill(Component component, int depth)
        {
            if (depth > 8)
                return;
            foreach (var field in SerializedFields(component.GetType()))
            {
                var type = field.FieldType;
                bool isObject = type == typeof(GameObject);
                if (!isObject && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) || field.GetValue(component) != null)
                    continue;
                var child = component.transform.FindChild(field.Name)?.gameObject;
                if (child == null)
                {
                    child = new GameObject(field.Name, true);
                    child.transform.SetParentInert(component.transform);
                }
                if (isObject)
                {
                    field.SetValue(component, child);
                    continue;
                }
                var value = child.GetComponent(type);
                if (value == null)
                {
                    value = child.AddComponent(type);
                    Fill(value, depth + 1);
                }
                field.SetValue(component, value);
            }
        }

        #endregion

        #region Paths

        /// <summary>The object at a path of names from the scene root, inactive ones too; null when none.</summary>
        public static GameObject Find(string path)
        {
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (var root in roots.Where(r => r.name == rootName))
            {
                var found = slash < 0 ? root.transform : root.transform.FindChild(path.Substring(slash + 1));
                if (found != null)
                    return found.gameObject;
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            var parent = go.transform.parent;
            return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
        }

        #endregion
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine.LoadResource(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.LoadResource(path, systemTypeInstance);
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json in the data folder, so saved values outlive the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _file;

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Engine.DataPath, "PlayerPrefs.json");
                if (file != _file)
                {
                    _file = file;
                    _values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each set or delete is written to the file at once, where Unity keeps changes in
            // memory until PlayerPrefs.Save or quitting.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // A stored value that is not an integer, such as one set with SetString, throws a
            // FormatException here, while Unity returns the default.
            return Values.TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(_file, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }
}
