// Stand-in for UnityEngine's AudioSource and AudioListener (engine stand-in; no Unity here): nothing is heard (Play logs a line); a clip plays for its length (unless it loops), then stops. As in Unity, audio runs on real time, not on timeScale.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startClock;
        float oneShotsUntil = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        // Unity starts the clip when the source is enabled; the stand-in has no such hook for
        // engine components, so playOnAwake is only held.
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }

        static float Now
        {
            get { return Time.unscaledTime; }
        }

        float Length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        bool ClipPlaying
        {
            get
            {
                // Unity stops a source that is disabled or whose object goes inactive.
                if (playing && gameObjectValue != null && !isActiveAndEnabled)
                {
                    Stop();
                }
                return playing && clip != null && (loop ? Length > 0f : Now - startClock < Length);
            }
        }

        public bool isPlaying
        {
            get { return ClipPlaying || Now < oneShotsUntil; }
        }

        // The play position in the clip, in seconds.
        public float time
        {
            get
            {
                if (!ClipPlaying)
                {
                    return 0f;
                }
                float elapsed = Now - startClock;
                return loop ? Mathf.Repeat(elapsed, Length) : elapsed;
            }
            set
            {
                if (playing)
                {
                    startClock = Now - Mathf.Clamp(value, 0f, Length);
                }
            }
        }

        // Nothing is heard; a line says what starts to play.
        public void Play()
        {
            playing = true;
            startClock = Now;
            if (clip != null)
            {
                Debug.Log("AudioSource " + name + ": plays " + clip.name);
            }
        }

        public void Stop()
        {
            playing = false;
            oneShotsUntil = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            oneShotsUntil = Mathf.Max(oneShotsUntil, Now + clip.length);
        }

        // As Unity: a new object "One shot audio" plays the clip there and goes when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null)
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
