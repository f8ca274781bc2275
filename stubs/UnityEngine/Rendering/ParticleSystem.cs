// Stand-in for UnityEngine.ParticleSystem (engine stand-in; no Unity here): no particles are drawn; a system plays for its duration (5 s) unless it loops, and what it emitted lives on for startLifetime (5 s) after.
namespace UnityEngine
{
    /// <summary>
    /// No particleCount, GetParticles or Emit here, unlike Unity's ParticleSystem, which has all
    /// three.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        bool playing;
        bool paused;
        float startClock;
        float pausedElapsed;
        float aliveUntil = float.NegativeInfinity;
        bool emissionEnabled = true;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startLifetime { get; set; } = 5f;

        [System.Obsolete("startRotation property is deprecated. Use main.startRotation instead.")]
        public float startRotation { get; set; }

        public bool isPlaying
        {
            get { return playing && !paused && (loop || Time.time - startClock < duration); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // A handle on the system's emission settings: setting through it writes to the system.
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.PlaySelf();
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.StopSelf();
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                // What was emitted is gone; a system still emitting goes on emitting.
                if (ps.playing && !ps.paused && !ps.isPlaying)
                {
                    ps.StopSelf();
                }
                ps.aliveUntil = float.NegativeInfinity;
            }
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.AliveSelf())
                {
                    return true;
                }
            }
            return false;
        }

        // Runs the system on by t seconds (from its start when restart), then holds it paused there.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                float from = restart ? 0f : ps.Elapsed();
                ps.playing = true;
                ps.paused = true;
                ps.pausedElapsed = from + t;
            }
        }

        float Elapsed()
        {
            if (!playing)
            {
                return 0f;
            }
            return paused ? pausedElapsed : Time.time - startClock;
        }

        void PlaySelf()
        {
            if (paused)
            {
                startClock = Time.time - pausedElapsed;
                paused = false;
                return;
            }
            if (!isPlaying)
            {
                if (playing)
                {
                    StopSelf();
                }
                playing = true;
                startClock = Time.time;
            }
        }

        void StopSelf()
        {
            if (!playing)
            {
                return;
            }
            // Emission is worked out from time alone. A system that ran counts as having emitted,
            // and the last of it lives exactly startLifetime after the stop. Unity instead
            // simulates and counts each particle.
            float emitted = loop ? Elapsed() : Mathf.Min(Elapsed(), duration);
            float stopClock = Time.time - (Elapsed() - emitted);
            if (emissionEnabled && emitted > 0f)
            {
                aliveUntil = Mathf.Max(aliveUntil, stopClock + startLifetime);
            }
            playing = false;
            paused = false;
        }

        bool AliveSelf()
        {
            if (paused || isPlaying)
            {
                return true;
            }
            if (playing && emissionEnabled && Time.time < startClock + duration + startLifetime)
            {
                return true;
            }
            return Time.time < aliveUntil;
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            if (!withChildren || gameObjectValue == null)
            {
                return new ParticleSystem[] { this };
            }
            return gameObjectValue.GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
