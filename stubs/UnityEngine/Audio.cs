// Stand-in for the engine's AudioSource: nothing is heard, but a source keeps its
// state (clip, volume, loop, mute, pitch, time) and plays on the simulated clock: Play starts it,
// a clip played once stops when its length has passed (a blank clip has none), Stop and Pause act at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();
        static bool hooked;
        [System.NonSerialized] bool paused, playingNow;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return playingNow && !paused; } }
        /// <summary>Clips played over this source with PlayOneShot, oldest first (for tests).</summary>
        [field: System.NonSerialized] public List<AudioClip> OneShots { get; private set; } = new List<AudioClip>();

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            time = 0f;
            paused = false;
            playingNow = true;
            if (!playing.Contains(this)) playing.Add(this);
            if (!hooked) { hooked = true; EngineLoop.OnFrame += Tick; }
        }
        public void PlayDelayed(float delay) { EngineLoop.After(delay, () => { if (this) Play(); }); }
        /// <summary>Plays at the given time on the audio clock (here the clock since start), at once if that has passed.</summary>
        public void PlayScheduled(double time)
        {
            double wait = time - Time.realtimeSinceStartupAsDouble;
            if (wait <= 0) Play(); else PlayDelayed((float)wait);
        }
        public void PlayOneShot(AudioClip oneShot) { if (oneShot != null && isActiveAndEnabled) OneShots.Add(oneShot); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { PlayOneShot(oneShot); }
        public void Stop() { playingNow = false; paused = false; time = 0f; playing.Remove(this); }
        public void Pause() { if (playingNow) paused = true; }
        public void UnPause() { paused = false; }

        static void Tick()
        {
            foreach (AudioSource s in playing.ToArray())
            {
                if (!s || !s.isActiveAndEnabled) { s.Stop(); continue; }
                if (s.paused) continue;
                s.time += Time.deltaTime * s.pitch;
                float length = s.clip != null ? s.clip.length : 0f;
                if (s.time < length) continue;
                if (s.loop && s.clip != null) s.time = length > 0f ? s.time % length : 0f;
                else s.Stop();
            }
        }
    }
}
