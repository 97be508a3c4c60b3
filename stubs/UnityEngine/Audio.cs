// Stand-in for Unity's AudioSource and AudioListener, written for this project from the game's callers.
// Nothing sounds. A source "plays" its clip for the clip's length (frame loop time, not slowed by
// Time.timeScale, held while AudioListener.pause is on); a looping clip plays until stopped, a clip of
// length 0 plays for 0 s. PlayOneShot sounds count towards isPlaying until their clip's length has run.
// Volumes, mute and pitch are kept as numbers.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private const int SamplesPerSecond = 44100;

        private bool _playing;   // the main clip is playing (or paused with _paused)
        private bool _paused;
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
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public bool ignoreListenerPause { get; set; }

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

        /// <summary>True while the clip or a one-shot is playing (not when paused).</summary>
        public bool isPlaying
        {
            get { return (_playing && !_paused) || OneShots.Count > 0; }
        }

        /// <summary>Position in the clip, seconds.</summary>
        public float time
        {
            get { return _time; }
            set { _time = Mathf.Clamp(value, 0f, Length(clip)); }
        }

        /// <summary>Position in the clip in samples (at 44 100 per second).</summary>
        public int timeSamples
        {
            get { return (int)(_time * SamplesPerSecond); }
            set { time = (float)value / SamplesPerSecond; }
        }

        public void Play()
        {
            if (!Live) return;
            if (clip == null) return;
            // Playing again restarts; a paused clip resumes; a stopped one starts where `time` was set (0 after Stop).
            if (_playing && !_paused) _time = 0f;
            _playing = true;
            _paused = false;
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
            _paused = false;
            _time = 0f;
            OneShots.Clear();
        }

        public void Pause()
        {
            if (_playing) _paused = true;
        }

        public void UnPause()
        {
            if (_playing) _paused = false;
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
            if (AudioListener.pause && !ignoreListenerPause) return;
            if (_playing && !_paused)
            {
                float len = Length(clip);
                _time += dt * Mathf.Abs(pitch);
                if (_time >= len - Time.Epsilon)
                {
                    if (loop && len > 0f) _time %= len;
                    else { _playing = false; _time = 0f; }
                }
            }
            var shots = OneShots;
            for (int i = shots.Count - 1; i >= 0; i--)
            {
                shots[i] -= dt * Mathf.Abs(pitch);
                if (shots[i] <= Time.Epsilon) shots.RemoveAt(i);
            }
        }
    }

    /// <summary>The listener: its static pause holds every source's playback; volume is kept.</summary>
    public sealed class AudioListener : Behaviour
    {
        private static bool s_pause;
        private static float s_volume = 1f;
        private static bool s_resetHooked;

        public static bool pause
        {
            get { return s_pause; }
            set { HookReset(); s_pause = value; }
        }

        public static float volume
        {
            get { return s_volume; }
            set { HookReset(); s_volume = value; }
        }

        // EngineHost.Reset puts both back to their defaults.
        private static void HookReset()
        {
            if (s_resetHooked) return;
            s_resetHooked = true;
            EngineHost.Resetting += () => { s_pause = false; s_volume = 1f; };
        }
    }
}
