// Stand-in for the engine's Animator (parameters and state only, nothing moves), AnimationCurve and
// Keyframe (curves evaluate as the engine's: cubic between keys with their tangents, clamped at the ends).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        Dictionary<string, int> integers = new Dictionary<string, int>();
        /// <summary>
        /// In this stub any name is stored and read back, unlike Unity's Animator, which only keeps
        /// parameters defined in its controller.
        /// </summary>
        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }
        /// <summary>Nothing is recorded or played back here.</summary>
        public void StopPlayback() { }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys)
        {
            foreach (Keyframe key in keys)
            {
                int i = list.FindIndex(k => k.time > key.time);
                list.Insert(i < 0 ? list.Count : i, key);
            }
        }

        public float Evaluate(float time)
        {
            if (list.Count == 0) return 0f;
            if (time <= list[0].time) return list[0].value;
            Keyframe last = list[list.Count - 1];
            if (time >= last.time) return last.value;
            int n = 1;
            while (list[n].time < time) n++;
            Keyframe a = list[n - 1], b = list[n];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
