// Stand-in for the Unity engine: the frame loop, the scenes, the simulated clock and the
// coroutines. EngineLoop is the host's side of the engine: it registers scene builders, loads
// scenes, steps frames and quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Simulated seconds that one frame lasts.</summary>
        public const float FrameTime = 0.02f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Action> mainThread = new List<Action>();
        private static readonly List<Task> background = new List<Task>();
        private static AsyncOperation pendingLoad;
        private static string pendingScene;
        internal static int building;

        public static string activeScene { get; private set; }

        /// <summary>Raised by Reset: the app's process ends, so the outside services' per-app state goes too.</summary>
        internal static event Action onReset;

        /// <summary>Registers the builder that creates a scene's objects and sets their fields.</summary>
        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        /// <summary>Destroys every object and resets the clock, the input and the settings in memory.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            objects.Clear();
            destroyQueue.Clear();
            lock (mainThread) mainThread.Clear();
            Task[] running;
            lock (background)
            {
                running = background.ToArray();
                background.Clear();
            }
            // Requests in flight reach their server (or time out) before the new start; their answers are dropped.
            Task.WaitAll(running);
            pendingLoad = null;
            activeScene = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            onReset?.Invoke();
        }

        /// <summary>Loads a scene at once, as the engine does for the first scene.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var builder)) throw new ArgumentException("No scene named " + name);
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.keptOnLoad) go.DestroyNow();
            activeScene = name;
            Time.levelLoadTime = Time.time;
            int before = objects.Count;
            building++;
            try { builder(); }
            finally { building--; }
            foreach (var go in objects.Skip(before).Where(o => !o.transform.root.gameObject.isPrefab).ToArray())
                if (go.transform.parent == null || objects.IndexOf(go.transform.root.gameObject) < before)
                    go.ActivateTree(true);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        /// <summary>Runs one frame: Start, Update, coroutines, invokes, then the destroys that are due.</summary>
        public static void Step()
        {
            RunMainThread();
            foreach (var b in Behaviours())
            {
                if (b.destroyed || !b.isActiveAndEnabled) continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Only Start and Update are sent in a frame of this stub; Unity also runs FixedUpdate
            // on its physics step and LateUpdate after Update, neither of which happens here.
            foreach (var b in Behaviours())
                if (!b.destroyed && b.isActiveAndEnabled && b.started) Send(b, "Update");
            foreach (var b in Behaviours().OfType<MonoBehaviour>())
            {
                if (b.destroyed) continue;
                foreach (var co in b.coroutines.ToArray()) co.Step();
                if (b.isActiveAndEnabled) b.RunInvokes();
            }
            Physics2DTriggers.Step(); // OnTriggerEnter2D of the overlaps that began
            foreach (var due in destroyQueue.Where(d => d.Key <= Time.time).ToList())
            {
                destroyQueue.Remove(due);
                Object.DestroyImmediate(due.Value);
            }
            if (pendingLoad != null)
            {
                var op = pendingLoad;
                pendingLoad = null;
                LoadScene(pendingScene);
                op.Finish();
            }
            Time.Advance(FrameTime);
            Input.EndFrame();
        }

        /// <summary>Runs frames for that many simulated seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime) Step();
        }

        /// <summary>Runs frames until the condition holds or the simulated seconds run out.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 10)
        {
            for (float t = 0; t < seconds; t += FrameTime)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent here, and nothing is destroyed; when Unity quits, it
            // also destroys the objects, which sends OnDisable and OnDestroy.
            foreach (var b in Behaviours()) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours()) Send(b, "OnApplicationPause", paused);
        }

        /// <summary>
        /// Background work (a request in flight) that the next frame waits for, until it ends (a
        /// request ends by its own timeout), so that its answer reaches the main thread on that frame.
        /// </summary>
        public static void WaitFor(Task task)
        {
            lock (background) background.Add(task);
        }

        /// <summary>Queues work from another thread onto the next frame.</summary>
        public static void RunOnMainThread(Action action)
        {
            lock (mainThread) mainThread.Add(action);
        }

        private static void RunMainThread()
        {
            Task[] running;
            lock (background)
            {
                running = background.ToArray();
                background.Clear();
            }
            Task.WaitAll(running);
            Action[] due;
            lock (mainThread)
            {
                due = mainThread.ToArray();
                mainThread.Clear();
            }
            foreach (var action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // As in the engine, an exception in a callback is logged and the frame goes on.
                    Debug.LogException(e);
                }
            }
        }

        internal static bool Defers(GameObject go) => building > 0 || go.transform.root.gameObject.isPrefab;

        internal static void Register(GameObject go)
        {
            if (!objects.Contains(go)) objects.Add(go);
        }

        internal static void Unregister(GameObject go) => objects.Remove(go);

        /// <summary>The objects of the scene: prefabs and their children are not in it.</summary>
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(go => !go.transform.root.gameObject.isPrefab).ToArray();

        private static List<Behaviour> Behaviours() =>
            SceneObjects().SelectMany(go => go.components.OfType<Behaviour>()).Where(b => b.awoken).ToList();

        internal static void QueueDestroy(Object obj, float when) => destroyQueue.Add(new KeyValuePair<float, Object>(when, obj));

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var found)) return found;
                for (var t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                methods[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls a message on a component, as the engine does, whatever its access.</summary>
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            var method = FindMethod(target.GetType(), message);
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && target is MonoBehaviour mono) mono.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        private static float unscaled;

        public static float time { get; private set; }
        /// <summary>
        /// deltaTime here is always the fixed 0.02 s frame times timeScale, while in Unity it is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime => FrameTimeScaled;
        public static float unscaledDeltaTime => EngineLoop.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// realtimeSinceStartup and unscaledTime read the simulated unscaled clock, which only Step
        /// advances and Reset zeroes; in Unity they are wall-clock time. A wait on a request in
        /// RunMainThread adds nothing to this clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaled;
        public static float unscaledTime => unscaled;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;

        private static float FrameTimeScaled => EngineLoop.FrameTime * timeScale;

        internal static void Advance(float seconds)
        {
            unscaled += seconds;
            time += seconds * timeScale;
            frameCount++;
        }

        internal static void Reset()
        {
            unscaled = 0;
            time = 0;
            levelLoadTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    /// <summary>
    /// WaitForEndOfFrame and WaitForFixedUpdate fall to the default case of Coroutine.WaitFor in
    /// this stub, so a routine that yields either of them resumes on the next frame's step, as with
    /// a yield of null; in Unity, WaitForEndOfFrame resumes at the end of the same frame.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForFixedUpdate : YieldInstruction { }

    public class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class WaitWhile : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        /// <summary>
        /// allowSceneActivation is ignored here: the scene loads on the next Step whatever it
        /// holds, and progress jumps from 0 straight to 1. In Unity, false holds the load at 0.9
        /// progress.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        internal void Finish()
        {
            progress = 1;
            isDone = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Func<bool> waiting;
        private int steppedFrame = -1;

        public bool finished { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine) => stack.Contains(routine);

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>Resumes the routine once its current wait is over.</summary>
        internal void Step()
        {
            if (finished || steppedFrame == Time.frameCount || (waiting != null && waiting())) return;
            steppedFrame = Time.frameCount;
            waiting = null;
            while (stack.Count > 0 && !finished)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (finished) return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waiting = WaitFor(current);
                return;
            }
            Stop();
        }

        private static Func<bool> WaitFor(object current)
        {
            switch (current)
            {
                case WaitForSeconds w:
                    float until = Time.time + w.seconds;
                    return () => Time.time < until;
                case WaitForSecondsRealtime w:
                    float realUntil = Time.realtimeSinceStartup + w.seconds;
                    return () => Time.realtimeSinceStartup < realUntil;
                case AsyncOperation op:
                    return () => !op.isDone;
                case Coroutine co:
                    return () => !co.finished;
                case WaitUntil w:
                    return () => !w.predicate();
                case WaitWhile w:
                    return w.predicate;
                case CustomYieldInstruction c:
                    return () => c.keepWaiting;
                default:
                    return null;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineLoop.LoadSceneAsync(sceneName);

        public static void LoadScene(string sceneName) => EngineLoop.LoadSceneAsync(sceneName);

        public static Scene GetActiveScene() => new Scene { name = EngineLoop.activeScene };
    }
}
