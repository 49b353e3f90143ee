// Stand-in for the Unity player loop (UnityEngine): MonoBehaviour and its messages, coroutines, Time and
// Debug, plus the Host API with which the start program and the tests drive it. Not Unity's code.
// A frame: NextFrame callbacks, Starts, Updates, coroutines, end-of-frame destroys and scene loads; all of
// it runs as a task on the Host's own TaskScheduler, whose queue (Task.ContinueWith continuations) is then
// drained in FIFO order, so nothing runs off the main thread or races the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float DeltaTime = 0.02f;
        internal static double now;
        internal static int frameCount;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> held;                // objects made while a scene is built (no Awake yet)
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<Action> nextFrame = new List<Action>();
        static MainThreadScheduler scheduler = new MainThreadScheduler();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool draining;

        public static bool QuitRequested { get; internal set; }
        internal static TaskScheduler MainThread { get { return scheduler; } }
        // What the scripts logged with Debug.LogError and the exceptions they threw (Unity logs and goes on).
        public static List<string> Errors = new List<string>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void Start(string persistentDataPath, string firstScene)
        {
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            Run(() => { SceneManager.LoadScene(firstScene); EndOfFrame(); });
            Frame();
        }

        public static void Frame() { Run(FrameBody); }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) { double end = now + seconds - 1e-6; while (now < end) Frame(); }

        public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Frame();
            return done();
        }

        // Runs the action as a task on the main-thread scheduler, then drains its queue.
        public static void Run(Action action)
        {
            if (draining) { action(); return; }
            var task = new Task(action);
            task.Start(scheduler);
            draining = true;
            try { scheduler.Drain(); } finally { draining = false; }
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        public static void NextFrame(Action action) { lock (nextFrame) nextFrame.Add(action); }
        public static void Pause(bool paused) { Run(() => Broadcast("OnApplicationPause", paused)); }
        public static void Quit() { Run(() => Broadcast("OnApplicationQuit")); }

        public static void Reset()
        {
            foreach (GameObject r in roots.ToArray()) Kill(r, false);
            roots.Clear(); held = null; destroyQueue.Clear(); coroutines.Clear(); loads.Clear(); scenes.Clear(); Errors.Clear();
            lock (nextFrame) nextFrame.Clear();
            scheduler.Clear();
            now = 0; frameCount = 0; QuitRequested = false; Application.systemLanguage = SystemLanguage.English;
            PlayerPrefs.DeleteAll(); Resources.Clear(); SceneManager.Clear(); Random.InitState(0); GUIUtility.systemCopyBuffer = "";
        }

        static void FrameBody()
        {
            frameCount++;
            now += DeltaTime;
            Action[] calls;
            lock (nextFrame) { calls = nextFrame.ToArray(); nextFrame.Clear(); }
            foreach (Action a in calls)
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            List<MonoBehaviour> list;
            while ((list = Scripts(m => m.live && !m.started)).Count > 0)
                foreach (MonoBehaviour m in list)
                    if (m.live && !m.started) { m.started = true; Call(m, "Start"); }
            foreach (MonoBehaviour m in Scripts(m => m.started))
                if (m.live) Call(m, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);
            EndOfFrame();
        }

        // Destroys, then scene loads (whose own Awake-time destroys go before any Start).
        static void EndOfFrame()
        {
            while (true)
            {
                while (destroyQueue.Count > 0)
                {
                    Object[] list = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (Object o in list) DestroyNow(o);
                }
                if (loads.Count == 0 || !loads[0].allowSceneActivation) return;
                AsyncOperation op = loads[0];
                loads.RemoveAt(0);
                LoadScene(op.scene);
            }
        }

        // Destroys every root not kept by DontDestroyOnLoad, builds the scene with Awakes held back, then
        // wakes its active objects in creation order and raises sceneLoaded.
        static void LoadScene(string name)
        {
            foreach (GameObject r in roots.ToArray())
                if (!r.keep) { roots.Remove(r); Kill(r, true); }
            held = new List<GameObject>();
            try { scenes[name](); }
            finally
            {
                List<GameObject> list = held;
                held = null;
                foreach (GameObject g in list.Distinct().OrderBy(g => g.id))
                    if (g.Live) WakeSelf(g);
            }
            SceneManager.Loaded();
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                Kill(g, true);
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform); else roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b) Retire(b);
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g, bool messages)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (messages && c is Behaviour b) Retire(b);
                c.destroyed = true;
            }
            foreach (Transform ch in g.transform.children.ToArray()) Kill(ch.gameObject, messages);
            g.destroyed = true;
        }

        static void Retire(Behaviour b)
        {
            StopCoroutines(b);
            if (b.live) { b.live = false; Call(b, "OnDisable"); }
            if (b.awake) Call(b, "OnDestroy");
        }

        internal static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (!was && g.Live) Wake(g);
            else if (was && !g.Live) Sleep(g);
        }

        // g became active in the world: Awake and OnEnable for it and its active children.
        internal static void Wake(GameObject g)
        {
            if (held != null) held.Add(g); else WakeSelf(g);
            foreach (Transform ch in g.transform.children.ToArray())
                if (ch.gameObject.Live || held != null) Wake(ch.gameObject);
        }

        internal static void WakeSelf(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!g.Live) return;
                if (!(c is Behaviour b) || c.destroyed) continue;
                if (!b.awake)
                {
                    b.awake = true;
                    Call(b, "Awake");
                    // As in Unity, every script gets OnApplicationPause(false) just after its Awake.
                    Call(b, "OnApplicationPause", false);
                }
                if (b.m_Enabled && !b.live && g.Live) { b.live = true; Call(b, "OnEnable"); }
            }
        }

        // g became inactive: OnDisable, and its scripts' coroutines stop.
        static void Sleep(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is Behaviour b)
                {
                    StopCoroutines(b);
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                }
            foreach (Transform ch in g.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Sleep(ch.gameObject);
        }

        // The awake scripts on active objects of the world.
        internal static List<MonoBehaviour> Scripts(Func<MonoBehaviour, bool> pick)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject r in roots.ToArray()) Gather(r, list, pick);
            return list;
        }

        static void Gather(GameObject g, List<MonoBehaviour> list, Func<MonoBehaviour, bool> pick)
        {
            if (g.destroyed || !g.activeSelf) return;
            foreach (Component c in g.components)
                if (c is MonoBehaviour m && m.awake && pick(m)) list.Add(m);
            foreach (Transform ch in g.transform.children) Gather(ch.gameObject, list, pick);
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour m in Scripts(m => true)) Call(m, message, args);
        }

        // Sends a message to a script: its method of that name (private too, base classes included, the
        // most derived winning) taking the given arguments, else one taking none. False if it has none.
        internal static bool Call(Behaviour b, string name, params object[] args)
        {
            if (!(b is MonoBehaviour)) return false;
            MethodInfo mi = Find(b.GetType(), name, args.Length);
            if (mi == null) return false;
            try
            {
                if (mi.Invoke(b, args.Take(mi.GetParameters().Length).ToArray()) is IEnumerator e)
                    ((MonoBehaviour)b).StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        static MethodInfo Find(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo none = null;
            for (Type x = t; x != typeof(MonoBehaviour) && found == null; x = x.BaseType)
                foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                    {
                        int n = m.GetParameters().Length;
                        if (n == argc) { found = m; break; }
                        if (n == 0 && none == null) none = m;
                    }
            return methods[key] = found ?? none;
        }

        sealed class MainThreadScheduler : TaskScheduler
        {
            Queue<Task> queue = new Queue<Task>();
            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            internal void Clear() { lock (queue) queue.Clear(); }

            internal void Drain()
            {
                while (true)
                {
                    Task t;
                    lock (queue) { if (queue.Count == 0) return; t = queue.Dequeue(); }
                    TryExecuteTask(t);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine to its first yield now; it stops when the object becomes inactive or is destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Host.coroutines) if (ReferenceEquals(c.owner, this) && c.routine == routine) c.done = true;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The scripts yield null, a WaitForSeconds or a WWW (done when made).
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        double until;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Step()
        {
            frame = Host.frameCount;
            try { if (!routine.MoveNext()) { done = true; return; } }
            catch (Exception e) { done = true; Debug.LogException(e); return; }
            until = routine.Current is WaitForSeconds w ? Host.now + w.seconds : 0;
        }

        // Resumes in a later frame, once the seconds it waits for are over.
        internal bool Ready { get { return !done && Host.frameCount > frame && Host.now >= until - 1e-6; } }
    }

    // Game time advances by a fixed step each frame.
    public static class Time
    {
        public static float time { get { return (float)Host.now; } }
        public static float deltaTime { get { return Host.DeltaTime; } }
        public static float unscaledDeltaTime { get { return Host.DeltaTime; } }
    }

    // Unity's log goes to the device log: here standard error.
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); Host.Errors.Add("" + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); Host.Errors.Add(e.ToString()); }
    }
}
