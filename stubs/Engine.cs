// Stands in for the Unity engine: the player loop that runs scenes, messages, coroutines and
// invokes, with time advanced by the host's frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game seconds per frame; FixedUpdate runs once a frame in the same step.</summary>
        public const float frameStep = 0.02f;

        internal static readonly List<(string name, Action build)> buildScenes = new List<(string, Action)>();
        internal static readonly List<LoadedScene> loadedScenes = new List<LoadedScene>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation operation)> pendingLoads = new List<(int, LoadSceneMode, AsyncOperation)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float time, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static LoadedScene buildingScene;

        /// <summary>Registers the next scene of the build, built in code by the host.</summary>
        public static void AddScene(string name, Action build)
        {
            buildScenes.Add((name, build));
        }

        /// <summary>Unloads every scene and forgets the build, the clock and all pending work.</summary>
        public static void Reset()
        {
            foreach (LoadedScene scene in loadedScenes.ToList())
            {
                scene.roots.ToList().ForEach(root => root.DestroyTree());
            }
            loadedScenes.Clear();
            buildScenes.Clear();
            pendingLoads.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            Input.axes.Clear();
        }

        /// <summary>Plays whole frames until the given game seconds have passed.</summary>
        public static void Wait(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / frameStep);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Plays one frame; true when a scene was loaded at its end.</summary>
        public static bool Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * frameStep;

            RunStarts();
            Broadcast("FixedUpdate");
            Physics2D.Simulate(frameStep, LiveComponents());
            Resume(co => co.waitingFor is WaitForFixedUpdate);

            RunStarts();
            Broadcast("Update");
            // Only the yield values tested in these Resume calls ever wake a coroutine. A value of
            // any other type, such as yield return 0, leaves the coroutine waiting for good in
            // this stub, unlike Unity, which resumes it next frame as it does for null.
            Resume(co => co.waitingFor == null || (co.waitingFor is WaitForSeconds && Time.time >= co.resumeTime - 0.0001f)
                || (co.waitingFor is Coroutine other && other.done) || (co.waitingFor is AsyncOperation operation && operation.isDone));
            RunInvokes();
            Broadcast("LateUpdate");
            Resume(co => co.waitingFor is WaitForEndOfFrame, true);

            return ApplyPendingLoads();
        }

        internal static void RequestLoad(int buildIndex, LoadSceneMode mode, AsyncOperation operation = null)
        {
            if (buildIndex < 0 || buildIndex >= buildScenes.Count)
            {
                throw new ArgumentException("Scene with build index " + buildIndex + " is not in the build");
            }
            pendingLoads.Add((buildIndex, mode, operation));
        }

        static bool ApplyPendingLoads()
        {
            bool loadedAny = false;
            foreach (var load in pendingLoads.ToList())
            {
                if (load.operation != null && load.operation.progress < 0.9f)
                {
                    // An operation's load waits here while its progress climbs by 0.1 each frame
                    // up to 0.9, so it lands several frames after the request whatever the scene
                    // holds. In Unity, progress follows the real loading work.
                    load.operation.progress += 0.1f;
                    continue;
                }
                pendingLoads.Remove(load);
                loadedAny = true;
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (LoadedScene scene in loadedScenes.ToList())
                    {
                        scene.roots.ToList().ForEach(root => root.DestroyTree());
                    }
                    loadedScenes.Clear();
                }
                var loaded = new LoadedScene { name = buildScenes[load.index].name, buildIndex = load.index };
                loadedScenes.Add(loaded);
                buildingScene = loaded;
                try
                {
                    buildScenes[load.index].build();
                }
                finally
                {
                    buildingScene = null;
                }
                foreach (GameObject root in loaded.roots.ToList())
                {
                    Activate(root);
                }
                if (load.operation != null)
                {
                    load.operation.progress = 1f;
                    load.operation.isDone = true;
                }
            }
            return loadedAny;
        }

        internal static void AddRoot(GameObject gameObject)
        {
            LoadedScene scene = buildingScene ?? loadedScenes.FirstOrDefault();
            if (scene == null)
            {
                scene = new LoadedScene { name = "Untitled", buildIndex = -1 };
                loadedScenes.Add(scene);
            }
            gameObject.scene = scene;
            scene.roots.Add(gameObject);
        }

        internal static void RemoveRoot(GameObject gameObject)
        {
            gameObject.scene?.roots.Remove(gameObject);
        }

        /// <summary>Runs Awake and OnEnable on an object that has become active, and on its children.</summary>
        internal static void Activate(GameObject gameObject)
        {
            if (buildingScene != null || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToList())
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                if (component.destroyed)
                {
                    continue;
                }
                if (!component.awoken)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
                if (gameObject.activeInHierarchy && !component.live && !component.destroyed && (!(component is Behaviour behaviour) || behaviour.enabled))
                {
                    component.live = true;
                    Send(component, "OnEnable");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                component.Disable();
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Deactivate(child.gameObject);
            }
        }

        static List<Component> LiveComponents()
        {
            var live = new List<Component>();
            foreach (LoadedScene scene in loadedScenes.ToList())
            {
                foreach (GameObject root in scene.roots.ToList())
                {
                    CollectLive(root, live);
                }
            }
            return live;
        }

        static void CollectLive(GameObject gameObject, List<Component> live)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            live.AddRange(gameObject.components.Where(c => c.live));
            foreach (Transform child in gameObject.transform.children)
            {
                CollectLive(child.gameObject, live);
            }
        }

        static void RunStarts()
        {
            foreach (Component component in LiveComponents().Where(c => !c.started))
            {
                if (component.live && !component.destroyed)
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component component in LiveComponents())
            {
                if (component.live && component.started && !component.destroyed && (!(component is Behaviour behaviour) || behaviour.enabled))
                {
                    Send(component, message);
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        /// <summary>Calls a message by name on the most derived class that declares it.</summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            MethodInfo method = FindMethod(component.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every live component of an object, as physics does.</summary>
        internal static void SendToObject(GameObject gameObject, string message, object arg)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                if (component.live && !component.destroyed)
                {
                    Send(component, message, arg);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                if (coroutine.stack.Count == 0)
                {
                    coroutine.done = true;
                    break;
                }
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.done = true;
                    break;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = top.Current;
                coroutine.yieldFrame = Time.frameCount;
                if (top.Current is WaitForSeconds wait)
                {
                    coroutine.resumeTime = Time.time + wait.seconds;
                }
                return;
            }
            coroutines.Remove(coroutine);
        }

        static void Resume(Func<Coroutine, bool> ready, bool sameFrame = false)
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && (sameFrame || coroutine.yieldFrame < Time.frameCount) && ready(coroutine))
                {
                    Advance(coroutine);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add((target, method, Time.time + delay, repeat));
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        /// <summary>Calls due invokes by name; an inactive object's invokes wait without calling.</summary>
        static void RunInvokes()
        {
            foreach (var invoke in invokes.ToList())
            {
                if (invoke.time > Time.time + 0.0001f || !invokes.Contains(invoke))
                {
                    continue;
                }
                invokes.Remove(invoke);
                if (invoke.target.destroyed)
                {
                    continue;
                }
                if (invoke.repeat > 0f)
                {
                    invokes.Add((invoke.target, invoke.method, invoke.time + invoke.repeat, invoke.repeat));
                }
                if (invoke.target.gameObject.activeInHierarchy)
                {
                    MethodInfo method = FindMethod(invoke.target.GetType(), invoke.method);
                    try
                    {
                        method.Invoke(invoke.target, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
            }
        }
    }

    internal class LoadedScene
    {
        public string name;
        public int buildIndex;
        public readonly List<GameObject> roots = new List<GameObject>();
    }
}
