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

    public enum LoopType { Restart = 0, Yoyo = 1 }
    public enum RotateMode { Fast = 0, FastBeyond360 = 1, WorldAxisAdd = 2, LocalAxisAdd = 3 }
    public enum PathType { Linear = 0, CatmullRom = 1 }
    public enum PathMode { Ignore = 0, Full3D = 1, TopDown2D = 2, Sidescroller2D = 3 }
    public enum ScrambleMode { None = 0, All = 1, Uppercase = 2, Lowercase = 3, Numerals = 4, Custom = 5 }

    /// <summary>Anything that runs on the tween clock: a single Tweener or a Sequence.</summary>
    public abstract class Tween
    {
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public float timeScale = 1f;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback onStart;

        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, unscaled;
        internal bool active = true, playing = true, started, delayDone, complete, backwards;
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
            if (!backwards && !delayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayDone = true;
            }
            Goto(fullPosition + (backwards ? -dt : dt), true);
        }

        /// <summary>Moves the tween (past its delay) to a position over all its loops, firing callbacks.</summary>
        internal void Goto(float to, bool callbacks)
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                Startup();
                if (callbacks) { Fire(onStart); Fire(onPlay); }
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
                ApplyAt(duration, currentLoop, callbacks);
                if (callbacks) Fire(onStepComplete);
                currentLoop++;
                ResetForLoop();
            }
            if (!active) return;
            currentLoop = loop;
            fullPosition = to;
            ApplyAt(duration <= 0f ? 0f : pos, loop, callbacks);
            if (!active) return;
            if (callbacks) Fire(onUpdate);
            if (atEnd && !backwards)
            {
                if (!complete)
                {
                    complete = true;
                    if (parent == null) playing = false;
                    if (callbacks) { Fire(onStepComplete); Fire(onComplete); }
                    if (parent == null && autoKill && active) Kill(false);
                }
            }
            else
            {
                complete = false;
                if (backwards && to <= 0f && parent == null)
                {
                    playing = false;
                    if (callbacks) Fire(onRewind);
                }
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

        /// <summary>Back to the state before the first play (for Restart/Rewind and looping sequences).</summary>
        internal void ResetNested()
        {
            if (started) ApplyAt(0f, 0, false);
            fullPosition = 0f; currentLoop = 0; complete = false;
            ResetForLoop();
        }

        internal void Complete(bool withCallbacks)
        {
            if (!active || loops < 0) return;
            delayDone = true; backwards = false;
            Goto(LoopsLength, true);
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

        internal void Restart()
        {
            if (!active) return;
            ResetNested();
            backwards = false; complete = false;
            elapsedDelay = 0f; delayDone = false;
            fullPosition = 0f;
            playing = true;
        }

        internal void Rewind()
        {
            if (!active) return;
            ResetNested();
            elapsedDelay = 0f; delayDone = false;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Func<float, float> customEase;
        internal float Eased(float t)
        {
            return customEase != null ? customEase(t) : Easing.Evaluate(ease, t);
        }
    }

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
            float t = p >= 1f ? 1f : p <= 0f ? 0f : Eased(p);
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
        internal void PrependTween(Tween t)
        {
            if (!Adopt(t)) return;
            float shift = t.FullLength;
            foreach (Item i in items) i.time += shift;
            items.Insert(0, new Item { time = 0f, tween = t });
            lastTweenStart = 0f;
            duration += shift;
            sorted = null;
        }
        internal void PrependSpace(float seconds)
        {
            foreach (Item i in items) i.time += seconds;
            lastTweenStart = 0f;
            duration += seconds;
            sorted = null;
        }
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
            if (targetOrId is string s) return t.stringId == s || Equals(t.id, s);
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
