// The host's side of the engine stand-in (not Unity API): only the example and the tests call the
// public members. It keeps the world, runs the lifecycle and frames as Unity does, and prints what
// a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal class PendingInvoke
        {
            public string method;
            public float at, repeat;
        }

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<GameObject> pendingActivation = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int loadingDepth, sceneHandles;
        static string pendingScene;
        static float fixedAccumulator;
        static Scene dontDestroyScene;
        internal static readonly List<Scene> scenes = new List<Scene>();
        internal static Scene activeScene;
        internal static float levelLoadTime;

        /// <summary>Folder for PlayerPrefs and Application.dataPath.</summary>
        public static string DataPath { get; set; } = Path.Combine(Path.GetTempPath(), "cyvira-data");

        /// <summary>Folders searched by Resources.Load, in order.</summary>
        public static readonly List<string> ResourceFolders = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        public static string[] BuildOrder { get; private set; } = new string[0];

        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions the game's code threw inside a message; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        static Engine() { Reset(); }

        /// <summary>Registers what the scene file would create, for SceneManager.LoadScene.</summary>
        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

        public static void SetBuildOrder(params string[] names) { BuildOrder = names; }

        /// <summary>Creates objects as a scene file does: Awake and OnEnable run once build returns.</summary>
        public static void Build(Action build)
        {
            loadingDepth++;
            try { build(); }
            finally { EndLoading(); }
        }

        /// <summary>A GameObject kept outside the scene: its messages never run, Instantiate gives a running copy.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name) { prefab = true };
            g.sceneValue = default;
            return g;
        }

        /// <summary>Puts an asset (a prefab, say) where Resources.Load finds it, as the project's Resources folder would.</summary>
        public static void AddResource(string path, Object asset) { Resources.loaded[(path, asset.GetType())] = asset; }

        /// <summary>Sets a field by name (a dotted path reaches into nested objects), as the serializer does.</summary>
        public static T Set<T>(T target, string path, object value)
        {
            var parts = path.Split('.');
            object owner = target;
            for (int i = 0; i < parts.Length - 1; i++) owner = Field(owner, parts[i]).GetValue(owner);
            var f = Field(owner, parts[^1]);
            f.SetValue(owner, Convert(value, f.FieldType));
            return target;
        }

        public static object Get(object target, string path)
        {
            foreach (var part in path.Split('.')) target = Field(target, part).GetValue(target);
            return target;
        }

        static FieldInfo Field(object owner, string name)
        {
            for (var t = owner.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsArray && value is IEnumerable items)
            {
                var list = items.Cast<object>().Select(v => Convert(v, type.GetElementType())).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), list.Length);
                Array.Copy(list, array, list.Length);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is IEnumerable listItems)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var v in listItems) list.Add(Convert(v, type.GetGenericArguments()[0]));
                return list;
            }
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            if (type == typeof(GameObject) && value is Component c) return c.gameObject;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void Press(KeyCode key)
        {
            Input.pendingDown.Add(key);
            Input.releaseAfterFrame.Add(key);
        }

        public static void Hold(KeyCode key) { Input.pendingDown.Add(key); }

        public static void Release(KeyCode key) { Input.pendingUp.Add(key); }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame(deltaTime);
        }

        public static void Seconds(float seconds, float deltaTime = 1f / 60f)
        {
            Frames(Mathf.CeilToInt(seconds / deltaTime - 0.001f), deltaTime);
        }

        /// <summary>Forgets the whole world, time, input and loaded assets.</summary>
        public static void Reset()
        {
            foreach (var g in gameObjects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            foreach (var asset in Resources.loaded.Values) asset.destroyed = true;
            Resources.loaded.Clear();
            gameObjects.Clear();
            behaviours.Clear();
            invokers.Clear();
            destroyQueue.Clear();
            pendingActivation.Clear();
            builders.Clear();
            scenes.Clear();
            Exceptions.Clear();
            BuildOrder = new string[0];
            loadingDepth = 0;
            pendingScene = null;
            fixedAccumulator = 0f;
            QuitRequested = false;
            dontDestroyScene = NewScene("DontDestroyOnLoad");
            activeScene = NewScene("Untitled");
            Time.Reset();
            Input.Reset();
            Cursor.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs one frame: Start, FixedUpdate steps, Update, Invoke, coroutines, LateUpdate,
        /// OnGUI, end of frame, destroys, scene loads.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (pendingScene != null) LoadPendingScene();
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();

            var frame = behaviours.ToArray();
            foreach (var mb in frame)
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    Message(mb, "Start", null, false);
                }

            fixedAccumulator = Mathf.Min(fixedAccumulator + Time.deltaTime, 0.3334f);
            var frameDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each(frame, "FixedUpdate");
                Resume(frame, c => c.waitingOn is WaitForFixedUpdate);
            }
            Time.deltaTime = frameDelta;

            Each(frame, "Update");
            RunInvokes();
            // A yielded number, string or other plain value never matches these tests here, so its
            // coroutine stays suspended; Unity treats such a value like null and resumes it on the
            // next frame.
            Resume(frame, c => c.waitingOn == null || c.waitingOn is Coroutine other && other.done
                               || c.waitingOn is WaitForSeconds && Time.time >= c.resumeAt);
            Each(frame, "LateUpdate");
            // OnGUI runs once per frame here, with no GUI event; Unity calls it once per GUI
            // event, at least for layout and repaint each frame.
            Each(frame, "OnGUI");
            Resume(frame, c => c.waitingOn is WaitForEndOfFrame);

            foreach (var d in destroyQueue.ToArray())
                if (d.at <= Time.time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null) LoadPendingScene();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enableNotified; }

        static void Each(MonoBehaviour[] frame, string message)
        {
            foreach (var mb in frame)
                if (Runs(mb) && mb.started) Message(mb, message, null, false);
        }

        static void Resume(MonoBehaviour[] frame, Func<Coroutine, bool> ready)
        {
            foreach (var mb in frame)
            {
                if (mb.coroutines.Count == 0 || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                // The lastFrame check lets a coroutine resume at most once per frame. One yielding
                // WaitForFixedUpdate skips the frame's further fixed steps. One stepped earlier in
                // the frame misses that frame's end-of-frame resume. One resumed in a fixed step
                // waits past this frame's Update. Unity resumes at each of those points.
                foreach (var c in mb.coroutines.ToArray())
                    if (!c.done && c.lastFrame != Time.frameCount && ready(c)) Step(c);
            }
        }

        internal static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.waitingOn = null;
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    break;
                }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    break;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
                c.waitingOn = current;
                return;
            }
            c.owner.coroutines.Remove(c);
        }

        internal static void Invoking(MonoBehaviour mb) { invokers.Add(mb); }

        static void RunInvokes()
        {
            foreach (var mb in invokers.ToArray())
            {
                if (mb.destroyed)
                {
                    invokers.Remove(mb);
                    continue;
                }
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (Time.time < inv.at || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.at += inv.repeat;
                    else mb.invokes.Remove(inv);
                    var m = Find(mb.GetType(), inv.method);
                    if (m == null || m.GetParameters().Length > 0)
                    {
                        Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{inv.method} couldn't be called.");
                        mb.invokes.Remove(inv);
                        continue;
                    }
                    Message(mb, inv.method, null, false);
                }
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message by name, private or not, on the most derived type that declares it.</summary>
        internal static bool Message(object target, string name, object arg, bool withArg)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            if (ps.Length == 1 && !withArg) return false;
            try
            {
                var result = m.Invoke(target, ps.Length == 1 ? new[] { arg } : null);
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included; Unity does not run those two as coroutines.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Created(GameObject g)
        {
            gameObjects.Add(g);
            if (loadingDepth > 0) pendingActivation.Add(g);
        }

        internal static void Added(Component c)
        {
            Serializer.FillDefaults(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                Refresh(mb);
            }
        }

        /// <summary>Brings a behaviour's messages in line with its state: Awake once when its object is
        /// first active, OnEnable/OnDisable as it becomes enabled and active or not.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (loadingDepth > 0)
            {
                pendingActivation.Add(mb.gameObject);
                return;
            }
            bool live = !mb.destroyed && mb.gameObject.activeInHierarchy;
            if (live && !mb.awakened)
            {
                mb.awakened = true;
                Message(mb, "Awake", null, false);
                live = !mb.destroyed && mb.gameObject.activeInHierarchy;
            }
            bool enable = live && mb.enabled;
            if (enable && !mb.enableNotified)
            {
                mb.enableNotified = true;
                Message(mb, "OnEnable", null, false);
            }
            else if (!enable && mb.enableNotified)
            {
                mb.enableNotified = false;
                Message(mb, "OnDisable", null, false);
            }
            if (!live && !mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject g)
        {
            if (loadingDepth > 0)
            {
                pendingActivation.Add(g);
                return;
            }
            foreach (var c in Tree(g, true).ToArray())
                if (c is MonoBehaviour mb) Refresh(mb);
        }

        static void EndLoading()
        {
            if (--loadingDepth > 0) return;
            var list = pendingActivation.Distinct().ToArray();
            pendingActivation.Clear();
            foreach (var g in list)
                if (!g.destroyed) RefreshTree(g);
        }

        internal static void Enable(ScriptableObject so)
        {
            Message(so, "Awake", null, false);
            Message(so, "OnEnable", null, false);
        }

        static bool ActiveChain(GameObject g)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (!t.gameObject.activeSelfFlag) return false;
            return true;
        }

        /// <summary>Components of an object and its children, depth first, as GetComponentsInChildren.</summary>
        internal static IEnumerable<Component> Tree(GameObject root, bool includeInactive)
        {
            if (root.destroyed || !includeInactive && !ActiveChain(root)) yield break;
            foreach (var c in root.components.ToArray())
                if (!c.destroyed) yield return c;
            foreach (var child in root.transform.children.ToArray())
                if (includeInactive || child.gameObject.activeSelfFlag)
                    foreach (var c in Tree(child.gameObject, includeInactive)) yield return c;
        }

        internal static IEnumerable<Component> LiveObjects(Type type)
        {
            foreach (var g in gameObjects.ToArray())
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj)) destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject g)
            {
                var all = Tree(g, true).ToArray();
                foreach (var c in all)
                    if (c is MonoBehaviour mb && mb.enableNotified)
                    {
                        mb.enableNotified = false;
                        Message(mb, "OnDisable", null, false);
                    }
                foreach (var c in all)
                    if (c is MonoBehaviour mb && mb.awakened) Message(mb, "OnDestroy", null, false);
                foreach (var c in all)
                {
                    c.destroyed = true;
                    c.gameObject.destroyed = true;
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
                g.destroyed = true;
                g.transform.parentT?.children.Remove(g.transform);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.enableNotified)
                    {
                        mb.enableNotified = false;
                        Message(mb, "OnDisable", null, false);
                    }
                    if (mb.awakened) Message(mb, "OnDestroy", null, false);
                    mb.StopAllCoroutines();
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Message(obj, "OnDisable", null, false);
                    Message(obj, "OnDestroy", null, false);
                }
                obj.destroyed = true;
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            if (g.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            g.sceneValue = dontDestroyScene;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is GameObject || original is Component)
            {
                var source = original as GameObject ?? ((Component)original).gameObject;
                loadingDepth++;
                try
                {
                    var copy = CopyTree(source, map);
                    copy.name = source.name + "(Clone)";
                    foreach (var pair in map.ToArray())
                        if (pair.Key is Component from && !(from is Transform))
                            Serializer.CopyFields(from, pair.Value, map);
                    if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                    if (position.HasValue)
                    {
                        copy.transform.position = position.Value;
                        copy.transform.rotation = rotation.Value;
                    }
                    return original is GameObject ? copy : map[original];
                }
                finally { EndLoading(); }
            }
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                Enable(copy);
                return copy;
            }
            var asset = original.CloneAsset();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            g.activeSelfFlag = source.activeSelfFlag;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
                Added(copy);
            }
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        internal static Scene NewScene(string name)
        {
            var s = new Scene { handle = ++sceneHandles, sceneName = name };
            scenes.Add(s);
            return s;
        }

        internal static void RequestScene(string name)
        {
            if (!builders.ContainsKey(name))
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            else
                pendingScene = name;
        }

        static void LoadPendingScene()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var g in gameObjects.ToArray())
                if (!g.destroyed && !g.prefab && g.transform.parent == null && g.sceneValue != dontDestroyScene)
                    DestroyNow(g);
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            scenes.RemoveAll(s => s != dontDestroyScene);
            activeScene = NewScene(name);
            levelLoadTime = Time.time;
            Say($"scene loaded: {name}");
            Build(builders[name]);
        }

        /// <summary>Prints what a player would see or hear.</summary>
        internal static void Say(string line) { Console.WriteLine("[engine] " + line); }
    }
}
