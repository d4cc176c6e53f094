// Stand-in for the DOTween tweening library's core: Tween, Tweener, Sequence, their callbacks and
// enums, and the manager that runs every live tween once a frame on the engine stand-in's clock
// (EngineLoop.OnFrame, Time.deltaTime, or Time.unscaledDeltaTime after SetUpdate(true)).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// This stub lacks LoopType.Incremental, which DOTween has.
    /// </summary>
    public enum LoopType { Restart = 0, Yoyo = 1 }
    /// <summary>
    /// Only Fast exists in this stub, while DOTween also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast = 0 }
    public enum PathType { Linear = 0, CatmullRom = 1 }
    /// <summary>
    /// Only Full3D exists in this stub, while DOTween also has Ignore, TopDown2D and
    /// Sidescroller2D.
    /// </summary>
    public enum PathMode { Full3D = 1 }

    /// <summary>Anything that runs on the tween clock: a single Tweener or a Sequence.</summary>
    public abstract class Tween
    {
        public int intId = -999;
        public float timeScale = 1f;
        public TweenCallback onComplete;
        internal object id, target;
        internal TweenCallback onStart, onKill;

        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, unscaled;
        internal bool active = true, playing = true, started, delayDone, complete;
        internal float elapsedDelay, fullPosition;
        internal int currentLoop;
        internal Sequence parent;

        /// <summary>Length of all loops (infinite loops count once, as inside a Sequence).</summary>
        internal float LoopsLength { get { return duration * (loops < 0 ? 1 : loops); } }
        internal float FullLength { get { return delay + LoopsLength; } }

        /// <summary>Captures start values; a Tweener reads its target here, when it first plays.</summary>
        internal virtual void Startup() { }
        /// <summary>Puts the tween at the given time inside one loop.</summary>
        internal abstract void ApplyAt(float position, int loop, bool callbacks);
        internal virtual void ResetForLoop() { }

        internal bool TargetDead()
        {
            return target is UnityEngine.Object o && !o;
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>One frame of a root tween.</summary>
        internal void Tick(float dt)
        {
            if (!active || !playing) return;
            if (TargetDead()) { active = false; playing = false; TweenManager.Remove(this); return; }
            if (!delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayDone = true;
            }
            Goto(fullPosition + dt, true);
        }

        /// <summary>Moves the tween (past its delay) to a position over all its loops, firing callbacks
        /// (a Sequence's inner ones only when inner is set).</summary>
        internal void Goto(float to, bool callbacks, bool inner = true)
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                Startup();
                if (callbacks) Fire(onStart);
                if (!active) return;
            }
            bool infinite = loops < 0;
            float total = infinite ? float.MaxValue : LoopsLength;
            bool atEnd = false;
            if (!infinite && to >= total) { to = total; atEnd = true; }
            if (to < 0f) to = 0f;
            int loop;
            float pos;
            if (duration <= 0f) { loop = infinite ? currentLoop : Math.Max(0, loops - 1); pos = 0f; atEnd = !infinite; }
            else if (atEnd) { loop = loops - 1; pos = duration; }
            else { loop = (int)(to / duration); pos = to - loop * duration; }
            // loops finished on the way (forward only)
            while (currentLoop < loop && active)
            {
                ApplyAt(duration, currentLoop, callbacks && inner);
                currentLoop++;
                ResetForLoop();
            }
            if (!active) return;
            currentLoop = loop;
            fullPosition = to;
            ApplyAt(duration <= 0f ? 0f : pos, loop, callbacks && inner);
            if (!active) return;
            if (!atEnd) complete = false;
            else if (!complete)
            {
                complete = true;
                if (parent == null) playing = false;
                if (callbacks) Fire(onComplete);
                if (parent == null && autoKill && active) Kill(false);
            }
        }

        /// <summary>For a tween inside a Sequence: moves it to a time counted from its place there.</summary>
        internal void GotoNested(float time, bool callbacks)
        {
            float t = time - delay;
            if (t < 0f) { if (!started) return; t = 0f; }
            if (complete && t >= LoopsLength) return;
            Goto(Math.Min(t, LoopsLength), callbacks);
        }

        /// <summary>Back to the state before the first play (for a looping Sequence's children).</summary>
        internal void ResetNested()
        {
            if (started) ApplyAt(0f, 0, false);
            fullPosition = 0f; currentLoop = 0; complete = false;
            ResetForLoop();
        }

        internal void Complete(bool withCallbacks)
        {
            if (!active || loops < 0) return;
            delayDone = true;
            Goto(LoopsLength, true, withCallbacks || !(this is Sequence));
        }

        internal void Kill(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst) Complete(false);
            if (!active) return;
            active = false; playing = false;
            TweenManager.Remove(this);
            Fire(onKill);
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A Tweener moving one value of a target from where it is when it starts to an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        internal T startValue, endValue;
        internal Func<T, T> prepareEnd;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            startValue = getter();
            if (prepareEnd != null) endValue = prepareEnd(startValue);
        }

        internal override void ApplyAt(float position, int loop, bool callbacks)
        {
            if (TargetDead()) return;
            float p = duration <= 0f ? 1f : position / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            float t = p >= 1f ? 1f : p <= 0f ? 0f : Easing.Evaluate(ease, p);
            setter(t >= 1f ? lerp(startValue, endValue, 1f) : lerp(startValue, endValue, t));
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float time; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Item> items = new List<Item>();
        float lastTweenStart;
        List<Item> sorted;

        internal Sequence() { ease = Ease.Linear; TweenManager.Add(this); }

        void Recalc()
        {
            float d = 0f;
            foreach (Item i in items) d = Math.Max(d, i.time + (i.tween != null ? i.tween.FullLength : 0f));
            duration = Math.Max(duration, d);
            sorted = null;
        }

        bool Adopt(Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return false;
            TweenManager.Remove(t);
            t.parent = this;
            return true;
        }

        internal void InsertTween(float time, Tween t, bool asLast)
        {
            if (!Adopt(t)) return;
            items.Add(new Item { time = time, tween = t });
            if (asLast) lastTweenStart = time;
            Recalc();
        }

        internal void AppendTween(Tween t) { float at = duration; if (Adopt(t)) { items.Add(new Item { time = at, tween = t }); lastTweenStart = at; Recalc(); } }
        internal void JoinTween(Tween t) { InsertTween(lastTweenStart, t, false); }
        internal void AppendSpace(float seconds) { lastTweenStart = duration; duration += seconds; }
        internal void AddCallback(float time, TweenCallback cb)
        {
            items.Add(new Item { time = time, callback = cb });
            lastTweenStart = time;
            Recalc();
        }

        internal override void ApplyAt(float position, int loop, bool callbacks)
        {
            float local = position;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            if (ease != Ease.Linear && duration > 0f && local > 0f && local < duration)
                local = duration * Easing.Evaluate(ease, local / duration);
            if (sorted == null) sorted = StableByTime(items);
            foreach (Item i in sorted)
            {
                if (!active) return;
                if (i.callback != null)
                {
                    if (local >= i.time && !i.fired) { i.fired = true; if (callbacks) Fire(i.callback); }
                    else if (local < i.time) i.fired = false;
                    continue;
                }
                i.tween.GotoNested(local - i.time, callbacks);
            }
        }

        static List<Item> StableByTime(List<Item> src)
        {
            var list = new List<Item>(src.Count);
            foreach (Item i in src)
            {
                int at = list.Count;
                while (at > 0 && list[at - 1].time > i.time) at--;
                list.Insert(at, i);
            }
            return list;
        }

        internal override void ResetForLoop()
        {
            for (int k = items.Count - 1; k >= 0; k--)
            {
                Item i = items[k];
                i.fired = false;
                if (i.tween != null) i.tween.ResetNested();
            }
        }

        internal void KillChildren()
        {
            foreach (Item i in items)
                if (i.tween != null)
                {
                    if (i.tween is Sequence s) s.KillChildren();
                    i.tween.active = false; i.tween.playing = false;
                }
        }
    }

    /// <summary>Keeps the live root tweens and runs them each frame.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> live = new List<Tween>();

        static TweenManager() { EngineLoop.OnFrame += Update; }

        internal static void Add(Tween t) { live.Add(t); }
        internal static void Remove(Tween t) { live.Remove(t); if (t is Sequence s && !t.active) s.KillChildren(); }

        static void Update()
        {
            foreach (Tween t in live.ToArray())
            {
                if (!t.active || t.parent != null || !live.Contains(t)) continue;
                float dt = (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime) * t.timeScale * DOTween.timeScale;
                try { t.Tick(dt); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.active = false; live.Remove(t);
                }
            }
        }

        /// <summary>True when a tween answers to a target or id, as DOTween's filtered calls match them.</summary>
        internal static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null) return false;
            if (targetOrId is Tween tw) return ReferenceEquals(t, tw);
            if (t.target != null && ReferenceEquals(t.target, targetOrId)) return true;
            if (targetOrId is int i) return t.intId == i || Equals(t.id, i);
            return t.id != null && t.id.Equals(targetOrId);
        }

        internal static List<Tween> Filter(object targetOrId)
        {
            var found = new List<Tween>();
            foreach (Tween t in live.ToArray()) if (t.active && Matches(t, targetOrId)) found.Add(t);
            return found;
        }
    }
}
