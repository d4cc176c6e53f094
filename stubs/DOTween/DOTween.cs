// Stand-in for DOTween's static entry point (DOTween) and its chained settings and controls
// (TweenSettingsExtensions, TweenExtensions): only what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static float timeScale = 1f;

        public static Sequence Sequence() { return new Sequence(); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = TweenManager.Filter(targetOrId);
            foreach (Tween t in found) t.Kill(complete);
            return found.Count;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = TweenManager.live.ToArray();
            foreach (Tween t in all) t.Kill(complete);
            return all.Length;
        }

        /// <summary>Drops every tween at once, firing no callbacks.</summary>
        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in TweenManager.live.ToArray())
            {
                t.active = false; t.playing = false;
                TweenManager.Remove(t);
            }
        }

        public static int CompleteAll(bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.live.ToArray()) if (t.active && !t.complete && t.loops >= 0) { t.Complete(withCallbacks); n++; }
            return n;
        }

        public static int Pause(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Filter(targetOrId)) if (t.playing) { t.playing = false; n++; }
            return n;
        }

        public static int Play(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Filter(targetOrId)) if (!t.playing && !t.complete) { t.playing = true; n++; }
            return n;
        }

        /// <summary>
        /// Here this gives an empty list when nothing plays, and PausedTweens does the same, where
        /// DOTween returns null when there are no such tweens.
        /// </summary>
        public static List<Tween> PlayingTweens()
        {
            var list = new List<Tween>();
            foreach (Tween t in TweenManager.live) if (t.active && t.playing) list.Add(t);
            return list;
        }

        public static List<Tween> PausedTweens()
        {
            var list = new List<Tween>();
            foreach (Tween t in TweenManager.live) if (t.active && !t.playing && !t.complete) list.Add(t);
            return list;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops == 0 ? 1 : loops; }
            return t;
        }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = delay;
            return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.unscaled = isIndependentUpdate;
            return t;
        }
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t == null) return t;
            t.id = id;
            if (id is int i) t.intId = i;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s?.AppendTween(t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s?.JoinTween(t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s?.InsertTween(atPosition, t, true); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s?.AppendSpace(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s?.AddCallback(s.duration, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s?.AddCallback(atPosition, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (t.parent != null) return; // a tween inside a Sequence is run by it
            t.Kill(complete);
        }

        public static void Complete(this Tween t) { Complete(t, false); }
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.Complete(withCallbacks);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null && !t.complete) t.playing = true;
            return t;
        }

        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }
    }
}
