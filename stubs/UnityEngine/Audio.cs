// Stand-in for Unity's AudioSource and AudioListener, written for this project from the game's callers.
// Nothing sounds. A source "plays" its clip for the clip's length (frame loop time, not slowed by
// Time.timeScale, held while AudioListener.pause is on); a looping clip plays until stopped, a clip of
// length 0 plays for 0 s. PlayOneShot sounds count towards isPlaying until their clip's length has run.
// Volumes and mute are kept as numbers.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private const int SamplesPerSecond = 44100;

        private bool _playing;   // the main clip is playing
        private float _time;     // position in the main clip, seconds
        private List<float> _oneShots = new List<float>(); // seconds left for each one-shot
        private object _oneShotsOwner;

        private AudioClip _clip;

        /// <summary>The clip Play plays; a different clip starts from its beginning.</summary>
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (ReferenceEquals(_clip, value)) return;
                _clip = value;
                _time = 0f;
            }
        }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        private List<float> OneShots
        {
            get
            {
                // A clone (Object.Instantiate copies fields) gets its own list.
                if (!ReferenceEquals(_oneShotsOwner, this))
                {
                    _oneShots = new List<float>(_oneShots);
                    _oneShotsOwner = this;
                }
                return _oneShots;
            }
        }

        private static float Length(AudioClip c)
        {
            return c == null ? 0f : c.length;
        }

        /// <summary>True while the clip or a one-shot is playing.</summary>
        public bool isPlaying
        {
            get { return _playing || OneShots.Count > 0; }
        }

        /// <summary>Position in the clip in samples (at 44 100 per second).</summary>
        public int timeSamples
        {
            set { _time = Mathf.Clamp((float)value / SamplesPerSecond, 0f, Length(clip)); }
        }

        public void Play()
        {
            if (!Live) return;
            if (clip == null) return;
            // Playing again restarts; a stopped clip starts where `timeSamples` was set (0 after Stop).
            if (_playing) _time = 0f;
            _playing = true;
            if (Length(clip) <= 0f || (!loop && _time >= Length(clip))) { _playing = false; _time = 0f; }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!Live || clip == null) return;
            float len = Length(clip);
            if (len > 0f) OneShots.Add(len);
        }

        /// <summary>Stops the clip and every one-shot.</summary>
        public void Stop()
        {
            _playing = false;
            _time = 0f;
            OneShots.Clear();
        }

        private bool Live
        {
            get { return !_destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal override void EngineDisable()
        {
            Stop();
        }

        internal override void EngineDeactivated()
        {
            Stop();
        }

        /// <summary>Advances playback by one frame of unscaled time (called by the frame loop).</summary>
        internal override void EngineUpdate()
        {
            Advance(Time.unscaledDeltaTime);
        }

        internal void Advance(float dt)
        {
            if (dt <= 0f) return;
            if (AudioListener.pause) return;
            if (_playing)
            {
                float len = Length(clip);
                _time += dt;
                if (_time >= len - Time.Epsilon)
                {
                    if (loop && len > 0f) _time %= len;
                    else { _playing = false; _time = 0f; }
                }
            }
            var shots = OneShots;
            for (int i = shots.Count - 1; i >= 0; i--)
            {
                shots[i] -= dt;
                if (shots[i] <= Time.Epsilon) shots.RemoveAt(i);
            }
        }
    }

    /// <summary>The listener: its static pause holds every source's playback.</summary>
    public sealed class AudioListener : Behaviour
    {
        private static bool s_pause;
        private static bool s_resetHooked;

        public static bool pause
        {
            get { return s_pause; }
            set { HookReset(); s_pause = value; }
        }

        // EngineHost.Reset puts it back to its default.
        private static void HookReset()
        {
            if (s_resetHooked) return;
            s_resetHooked = true;
            EngineHost.Resetting += () => { s_pause = false; };
        }
    }
}
