// Stand-in for the engine's player loop: the host (or a test) runs frames; each frame advances the
// simulated clock a fixed step, loads a pending scene, then runs Start, Update, coroutines,
// LateUpdate, end-of-frame coroutines, delayed calls and the destroy queue, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Seconds of simulated time each frame advances.</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>Exceptions that scripts threw and the engine logged, oldest first.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Runs once each frame after Update, on the simulated clock (tweens, servers' stand-ins).</summary>
        public static event Action OnFrame;

        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<Timer> timers = new List<Timer>();

        class Timer { public double due; public float repeat; public Action action; public MonoBehaviour owner; public string method; public bool unscaled; }

        internal static void Register(Behaviour b) { behaviours.Add(b); }
        internal static void Unregister(Behaviour b) { behaviours.Remove(b); }
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void NextFrame(Action action) { lock (nextFrame) nextFrame.Add(action); }
        /// <summary>Runs the action once the simulated clock has moved the given seconds on.</summary>
        public static void After(float seconds, Action action) { timers.Add(new Timer { due = Time.timeAsDouble + seconds, repeat = -1f, action = action }); }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            timers.Add(new Timer { due = Time.timeAsDouble + time, repeat = repeat, owner = mb, method = method });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            timers.RemoveAll(t => t.owner == (object)mb && (method == null || t.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return timers.Any(t => t.owner == (object)mb && (method == null || t.method == method));
        }

        /// <summary>Runs frames until the given seconds of real (unscaled) simulated time have passed.</summary>
        public static void RunFor(float seconds)
        {
            double end = Time.unscaledTimeAsDouble + seconds - FrameStep / 2f;
            do RunFrame(); while (Time.unscaledTimeAsDouble < end);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void RunFrame()
        {
            if (!(System.Threading.SynchronizationContext.Current is FrameContext context) || context.ended)
                System.Threading.SynchronizationContext.SetSynchronizationContext(new FrameContext());
            Time.Advance(FrameStep);
            SceneManagement.SceneManager.LoadPending();
            Action[] queued;
            lock (nextFrame) { queued = nextFrame.ToArray(); nextFrame.Clear(); }
            foreach (Action a in queued) Guard(a);

            foreach (Behaviour b in Live()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Messages.Call(b, "Start", null); }
            // Unlike the engine, a frame runs no FixedUpdate pass here, so FixedUpdate methods are
            // never called and fixedDeltaTime is only a stored value.
            foreach (Behaviour b in Live()) if (b.started && b.isActiveAndEnabled) Messages.Call(b, "Update", null);
            StepCoroutines(false);
            foreach (Timer t in timers.Where(t => t.due <= Time.timeAsDouble).OrderBy(t => t.due).ToArray())
            {
                if (!timers.Contains(t)) continue;
                if (t.repeat > 0f) t.due += t.repeat; else timers.Remove(t);
                if (t.action != null) Guard(t.action);
                else if (t.owner) Messages.Call(t.owner, t.method, null);
                else timers.Remove(t);
            }
            Action frame = OnFrame;
            if (frame != null) Guard(frame);
            foreach (Behaviour b in Live()) if (b.started && b.isActiveAndEnabled) Messages.Call(b, "LateUpdate", null);
            StepCoroutines(true);
            DestroyQueued();
        }

        /// <summary>The app comes to the front (or goes to the back): every live script gets OnApplicationFocus and
        /// OnApplicationPause in the order a phone sends them (to the back: focus lost, then paused; to the front:
        /// unpaused, then focused).</summary>
        public static void Focus(bool focus)
        {
            if (focus) Send("OnApplicationPause", false);
            Send("OnApplicationFocus", focus);
            if (!focus) Send("OnApplicationPause", true);
        }

        static void Send(string message, bool value)
        {
            foreach (Behaviour b in Live()) if (b.isActiveAndEnabled) Messages.Call(b, message, value);
        }

        /// <summary>Destroys what Destroy queued in this frame, as the engine does at its end.</summary>
        public static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] now = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in now) if (Object.Alive(o)) o.DestroyNow();
            }
        }

        /// <summary>Destroys every object, kept ones too, and drops what was queued: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in SceneManagement.SceneManager.AllRoots()) Object.DestroyImmediate(root);
            destroyQueue.Clear();
            timers.Clear();
            lock (nextFrame) nextFrame.Clear();
            behaviours.Clear();
            Errors.Clear();
            if (System.Threading.SynchronizationContext.Current is FrameContext context) context.ended = true;
        }

        static Behaviour[] Live() { return behaviours.ToArray(); }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Behaviour b in Live())
                if (b is MonoBehaviour mb)
                    foreach (Coroutine co in mb.coroutines.ToArray())
                        if (co.Ready(endOfFrame)) co.Step();
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Log(Exception e) { Errors.Add(e); }
    }

    /// <summary>The main thread's context, as the engine's: work posted from other threads runs at the next frame.</summary>
    sealed class FrameContext : System.Threading.SynchronizationContext
    {
        /// <summary>Set by a fresh start: what the old run's threads post then is dropped.</summary>
        internal bool ended;
        public override void Post(System.Threading.SendOrPostCallback d, object state) { if (!ended) EngineLoop.NextFrame(() => d(state)); }
        public override void Send(System.Threading.SendOrPostCallback d, object state) { d(state); }
        public override System.Threading.SynchronizationContext CreateCopy() { return this; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        double resumeAt;
        internal string methodName;
        internal IEnumerator Root { get; }
        internal bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; Root = routine; stack.Push(routine); }

        internal void Stop() { Done = true; owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (Done) return false;
            switch (waiting)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.timeAsDouble >= resumeAt;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.realtimeSinceStartupAsDouble >= resumeAt;
                case Coroutine other: return !endOfFrame && other.Done;
                case CustomYieldInstruction custom: return !endOfFrame && !custom.keepWaiting;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            while (!Done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (Done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = y;
                if (y is WaitForSeconds w) resumeAt = Time.timeAsDouble + w.seconds;
                else if (y is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartupAsDouble + r.waitTime;
                return;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Unlike the engine, where it resumes after FixedUpdate, a coroutine yielding this falls to
    /// the default case in Ready and resumes at the next frame's coroutine pass after Update, since
    /// no fixed step runs here.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// Always false here, unlike the engine, where it stays true until the wait has passed. A
        /// coroutine still waits, because Ready tests WaitForSecondsRealtime against resumeAt
        /// before the general CustomYieldInstruction case. Code that polls keepWaiting or MoveNext
        /// on its own sees the wait end at once.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { isDone = true; progress = 1f; completed?.Invoke(this); }
    }

    public static class Time
    {
        // Kept in double as the engine keeps them, so a long run's steps are not rounded away.
        static double now, unscaledNow;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)now; } }
        public static double timeAsDouble { get { return now; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static double unscaledTimeAsDouble { get { return unscaledNow; } }
        /// <summary>
        /// Unlike the engine's wall clock, real time here is the unscaled simulated clock, which
        /// moves only by FrameStep as frames run. Realtime waits therefore follow frames too: with
        /// the default step of 1/30 s, a 1 s realtime wait ends after about 30 frames, however fast
        /// they run.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static double realtimeSinceStartupAsDouble { get { return unscaledNow; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelLoadTime); } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        internal static double levelLoadTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledNow += step;
            now += deltaTime;
        }
    }
}
