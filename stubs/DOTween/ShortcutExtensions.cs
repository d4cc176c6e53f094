// Stand-in for DOTween's shortcut extensions on engine types (ShortcutExtensions): moves, scales,
// rotations, jumps, paths, shakes and punches of a Transform, RectTransform size, SpriteRenderer colour,
// AudioSource volume, and DOKill on any component.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- building blocks shared by every shortcut ----
        internal static Tweener To<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var t = new ValueTweener<T>(getter, setter, endValue, duration, lerp);
            t.target = target;
            return t;
        }

        internal static float LerpF(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 LerpV2(Vector2 a, Vector2 b, float t) { return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        internal static Vector3 LerpV3(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
        internal static Color LerpC(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
        static Vector3 Round(Vector3 v) { return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)); }
        static Func<Vector3, Vector3, float, Vector3> Snap(Func<Vector3, Vector3, float, Vector3> lerp, bool snapping)
        {
            if (!snapping) return lerp;
            return (a, b, t) => Round(lerp(a, b, t));
        }

        // ---- moves ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration, Snap(LerpV3, snapping));
        }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.position, v => target.position = v, Vector3.zero, duration, Snap((a, b, t) => new Vector3(LerpF(a.x, endValue, t), a.y, a.z), snapping));
        }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.position, v => target.position = v, Vector3.zero, duration, Snap((a, b, t) => new Vector3(a.x, LerpF(a.y, endValue, t), a.z), snapping));
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Snap(LerpV3, snapping));
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, Snap((a, b, t) => new Vector3(LerpF(a.x, endValue, t), a.y, a.z), snapping));
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, Snap((a, b, t) => new Vector3(a.x, LerpF(a.y, endValue, t), a.z), snapping));
        }

        // ---- scale ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration, LerpV3);
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        // ---- rotation (euler angles; Fast takes the shorter way round on each axis) ----
        static float Wrap180(float a) { a %= 360f; if (a > 180f) a -= 360f; else if (a < -180f) a += 360f; return a; }
        /// <summary>
        /// The mode is ignored: every mode takes the shorter way round on each axis, so unlike
        /// DOTween, FastBeyond360 cannot spin past 360 degrees, and the Add modes do not add to the
        /// current rotation.
        /// </summary>
        static Func<Vector3, Vector3, float, Vector3> RotLerp(RotateMode mode)
        {
            return (a, b, t) => new Vector3(a.x + Wrap180(b.x - a.x) * t, a.y + Wrap180(b.y - a.y) * t, a.z + Wrap180(b.z - a.z) * t);
        }
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, RotLerp(mode));
        }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, RotLerp(mode));
        }

        // ---- jumps: a straight move with numJumps arcs of jumpPower height on the y axis ----
        static Func<Vector3, Vector3, float, Vector3> JumpLerp(float jumpPower, int numJumps)
        {
            int n = Math.Max(1, numJumps);
            return (a, b, t) =>
            {
                Vector3 p = LerpV3(a, b, t);
                float f = t * n; f -= (float)Math.Floor(f);
                if (t >= 1f) f = 0f;
                p.y += jumpPower * 4f * f * (1f - f);
                return p;
            };
        }
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration, Snap(JumpLerp(jumpPower, numJumps), snapping));
        }
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Snap(JumpLerp(jumpPower, numJumps), snapping));
        }

        // ---- paths: from where the target is through the waypoints, at constant speed ----
        internal static Vector3 PathPoint(Vector3 start, Vector3[] wps, bool catmullRom, float t)
        {
            int n = wps.Length + 1;
            if (n == 1) return start;
            var pts = new Vector3[n];
            pts[0] = start;
            Array.Copy(wps, 0, pts, 1, wps.Length);
            var len = new float[n];
            for (int i = 1; i < n; i++) len[i] = len[i - 1] + (pts[i] - pts[i - 1]).magnitude;
            if (t <= 0f) return pts[0];
            if (t >= 1f) return pts[n - 1];
            float d = t * len[n - 1];
            int s = 1;
            while (s < n - 1 && len[s] < d) s++;
            float seg = len[s] - len[s - 1];
            float u = seg > 0f ? (d - len[s - 1]) / seg : 1f;
            if (len[n - 1] <= 0f) { s = (int)Math.Min(n - 1, Math.Floor(t * (n - 1)) + 1); u = t * (n - 1) - (s - 1); }
            Vector3 p1 = pts[s - 1], p2 = pts[s];
            if (!catmullRom) return LerpV3(p1, p2, u);
            Vector3 p0 = s >= 2 ? pts[s - 2] : p1 + (p1 - p2);
            Vector3 p3 = s + 1 < n ? pts[s + 1] : p2 + (p2 - p1);
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }
        static Func<Vector3, Vector3, float, Vector3> PathLerp(Vector3[] path, PathType pathType)
        {
            Vector3[] wps = (Vector3[])(path ?? new Vector3[0]).Clone();
            bool cr = pathType == PathType.CatmullRom;
            return (a, b, t) => PathPoint(a, wps, cr, t);
        }
        static Vector3 PathEnd(Vector3[] path) { return path != null && path.Length > 0 ? path[path.Length - 1] : Vector3.zero; }
        /// <summary>
        /// pathMode, resolution and gizmoColor are ignored here, and any pathType other than
        /// CatmullRom is walked as straight segments; DOTween uses resolution to sample curved
        /// paths more finely and gizmoColor to draw the path in the editor.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var tw = (ValueTweener<Vector3>)To(target, () => target.position, v => target.position = v, PathEnd(path), duration, PathLerp(path, pathType));
            if (path == null || path.Length == 0) tw.prepareEnd = s => s;
            return tw;
        }
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var tw = (ValueTweener<Vector3>)To(target, () => target.localPosition, v => target.localPosition = v, PathEnd(path), duration, PathLerp(path, pathType));
            if (path == null || path.Length == 0) tw.prepareEnd = s => s;
            return tw;
        }

        // ---- shakes and punches: oscillate around the start value and end back on it ----
        static Func<Vector3, Vector3, float, Vector3> Oscillate(Vector3 strength, int vibrato, bool fadeOut, bool alternateAxes)
        {
            int v = Math.Max(1, vibrato);
            return (a, b, t) =>
            {
                if (t <= 0f || t >= 1f) return a;
                float amp = fadeOut ? 1f - t : 1f;
                double w = 2 * Math.PI * v * t;
                float sx = (float)Math.Sin(w), sy = alternateAxes ? (float)Math.Cos(w) : sx, sz = alternateAxes ? (float)Math.Sin(w + 1) : sx;
                return new Vector3(a.x + strength.x * amp * sx, a.y + strength.y * amp * sy, a.z + strength.z * amp * sz);
            };
        }
        static Tweener Shake(Tweener t) { t.ease = Ease.Linear; return t; }
        /// <summary>
        /// randomness is ignored and the shake follows fixed sine and cosine waves, so every run
        /// moves the same way, where DOTween picks random shake directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(To(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, Snap(Oscillate(strength, vibrato, fadeOut, true), snapping)));
        }
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(To(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration, Oscillate(strength, vibrato, fadeOut, true)));
        }
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(To(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), Vector3.zero, duration, Oscillate(strength, vibrato, fadeOut, true)));
        }
        /// <summary>
        /// elasticity is ignored, and half the vibrato drives a sine whose swing fades out; in
        /// DOTween, elasticity sets how far the punch swings back past the start value, from 0
        /// (only between punch and start) to 1 (a full swing to the opposite side).
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Shake(To(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration, Oscillate(punch, Math.Max(1, vibrato / 2), true, false)));
        }

        // ---- RectTransform ----
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration,
                snapping ? (a, b, t) => { Vector2 p = LerpV2(a, b, t); return new Vector2((float)Math.Round(p.x), (float)Math.Round(p.y)); } : (Func<Vector2, Vector2, float, Vector2>)LerpV2);
        }

        // ---- SpriteRenderer, AudioSource ----
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return To(target, () => target.color, v => target.color = v, endValue, duration, LerpC);
        }
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            if (endValue < 0f) endValue = 0f; else if (endValue > 1f) endValue = 1f;
            return To(target, () => target.volume, v => target.volume = v, endValue, duration, LerpF);
        }

        // ---- killing by target ----
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
