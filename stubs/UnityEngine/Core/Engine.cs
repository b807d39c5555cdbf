// Stand-in for Unity (UnityEngine): the engine's inside: object registry, lifecycle messages,
// activation, the frame loop, deferred destruction and scene loading. While a scene builder runs,
// Awake and OnEnable wait until it is done, as if its objects came from a scene file. An exception
// thrown by a script is written to EngineHost.Log and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, Type argument = null)
        {
            if (Cache.TryGetValue((type, name), out var method)) return method;
            var parameters = argument == null ? Type.EmptyTypes : new[] { argument };
            for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
            return Cache[(type, name)] = method;
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        static readonly List<Component> Deferred = new List<Component>();
        static readonly List<(Object target, double due)> Destroys = new List<(Object, double)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        internal static readonly HashSet<string> tags = new HashSet<string>();
        static bool _loading, _inFrame;
        static string _pendingScene;

        static Engine() => Clear();

        internal static void LogException(Exception e) => EngineHost.RaiseLog(e.ToString());

        internal static void Call(MonoBehaviour mb, MethodInfo method, object argument)
        {
            try
            {
                method.Invoke(mb, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        static void Send(MonoBehaviour mb, string message)
        {
            var method = Messages.Find(mb.GetType(), message);
            if (method != null) Call(mb, method, null);
        }

        internal static void SendToObject(GameObject go, string message, object argument, Type argumentType)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                // Only a method with exactly the given parameter list is found, so a collision or
                // trigger message declared without its parameter is not called here, although
                // Unity calls it.
                var method = Messages.Find(mb.GetType(), message, argumentType);
                if (method != null && mb.awoken && !mb.destroyed) Call(mb, method, argument);
            }
        }

        static Action Bind(MonoBehaviour mb, string message)
        {
            var method = Messages.Find(mb.GetType(), message);
            return method == null ? null : (Action)method.CreateDelegate(typeof(Action), mb);
        }

        internal static void Wake(Component c)
        {
            if (_loading)
            {
                Deferred.Add(c);
                return;
            }
            if (c is not MonoBehaviour mb)
            {
                c.EngineEnable();
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                mb.update = Bind(mb, "Update");
                mb.fixedUpdate = Bind(mb, "FixedUpdate");
                mb.lateUpdate = Bind(mb, "LateUpdate");
                Send(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabledFlag) Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.live) return;
            mb.live = true;
            Send(mb, "OnEnable");
            if (mb.live && !mb.started && !mb.pendingStart)
            {
                mb.pendingStart = true;
                PendingStart.Add(mb);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledFlag) Enable(mb);
            else Disable(mb);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (go.activeInHierarchy == was) return;
            if (was) Deactivate(go);
            else Activate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed) Wake(c);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Deactivate(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                Coroutines.StopAll(mb);
            }
            else c.EngineDisable();
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target) Destroys.Add((target, Time.timeDouble + delay));
        }

        /// <summary>
        /// No OnDestroy message is sent on any destruction path in this stub, unlike Unity, which
        /// sends OnDestroy to each awoken MonoBehaviour being destroyed.
        /// </summary>
        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Remove(go);
            }
            else if (target is Component c)
            {
                if (c.gameObject.activeInHierarchy) Deactivate(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else target.destroyed = true;
        }

        static void Remove(GameObject go)
        {
            MarkDestroyed(go);
            go.transform.parent?.children.Remove(go.transform);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static void LoadScene(string name)
        {
            // Outside a frame the scene is built at once, while Unity never completes
            // SceneManager.LoadScene immediately but in the next frame.
            if (_inFrame) _pendingScene = name;
            else Load(name);
        }

        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                EngineHost.RaiseLog("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            var doomed = Roots().Where(o => !o.persistent && !o.isPrefab).ToList();
            foreach (var go in doomed)
                if (go.activeInHierarchy) Deactivate(go);
            foreach (var go in doomed) Remove(go);
            Sweep();
            Time.levelLoadTime = Time.timeDouble;
            _loading = true;
            try
            {
                build();
            }
            finally
            {
                _loading = false;
            }
            var deferred = Deferred.ToList();
            Deferred.Clear();
            foreach (var c in deferred)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
            EngineHost.RaiseSceneLoaded(name);
        }

        static void Sweep()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void Each(Func<MonoBehaviour, Action> message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                var action = message(mb);
                if (action == null || !mb.live || !mb.started) continue;
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        internal static void Step()
        {
            _inFrame = true;
            EngineHost.FrameCount++;
            Time.Advance();
            Input.BeginFrame();

            var starting = PendingStart.ToArray();
            PendingStart.Clear();
            foreach (var mb in starting)
            {
                mb.pendingStart = false;
                if (!mb.live) continue;
                mb.started = true;
                Send(mb, "Start");
            }

            while (Time.fixedTimeDouble + Time.FixedStep <= Time.timeDouble + 1e-9)
            {
                Time.fixedTimeDouble += Time.FixedStep;
                Time.inFixedStep = true;
                Each(mb => mb.fixedUpdate);
                Physics2D.Step(Time.FixedStep);
                Time.inFixedStep = false;
            }

            Each(mb => mb.update);
            Coroutines.Step();
            Each(mb => mb.lateUpdate);

            var due = Destroys.Where(d => d.due <= Time.timeDouble).ToList();
            Destroys.RemoveAll(due.Contains);
            foreach (var d in due) DestroyNow(d.target);
            Sweep();
            if (_pendingScene != null)
            {
                var scene = _pendingScene;
                _pendingScene = null;
                Load(scene);
            }
            _inFrame = false;
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (var go in Roots())
                if (go.activeInHierarchy) Deactivate(go);
            foreach (var go in Roots()) Remove(go);
            Clear();
        }

        static List<GameObject> Roots() => objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();

        static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            PendingStart.Clear();
            Deferred.Clear();
            Destroys.Clear();
            scenes.Clear();
            resources.Clear();
            Coroutines.running.Clear();
            Coroutines.invokes.Clear();
            _pendingScene = null;
            _loading = false;
            layers.Clear();
            foreach (var (layer, name) in new[] { (0, "Default"), (1, "TransparentFX"), (2, "Ignore Raycast"), (4, "Water"), (5, "UI") })
                layers[name] = layer;
            tags.Clear();
            tags.UnionWith(new[] { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" });
        }
    }
}
