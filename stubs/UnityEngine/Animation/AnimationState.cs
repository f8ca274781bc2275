// Stand-in for UnityEngine.AnimationState (engine stand-in; no Unity here): one clip's playback in an Animation; its time runs with Time.time while it plays, and a clip that does not loop stops at its end and rewinds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // [Serializable] so that Instantiate gives the copy its own states.
    [Serializable]
    public sealed class AnimationState
    {
        internal Animation owner;
        internal bool playing;
        string nameValue;
        AnimationClip clipValue;
        int layerValue;
        WrapMode wrapValue;
        float speedValue = 1f;
        float baseTime;
        float baseClock;
        float weightValue;
        bool fading;
        bool fadeStops;
        float fadeFrom;
        float fadeTo;
        float fadeClock;
        float fadeLength;
        float eventCursor;
        bool cursorInclusive = true;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            this.owner = owner;
            nameValue = name;
            clipValue = clip;
            wrapValue = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public string name
        {
            get { return nameValue; }
            set { nameValue = value; }
        }

        public AnimationClip clip
        {
            get { return clipValue; }
        }

        public int layer
        {
            get { return layerValue; }
            set { layerValue = value; }
        }

        public WrapMode wrapMode
        {
            get { return wrapValue; }
            set { wrapValue = value; }
        }

        public float length
        {
            get { return clipValue != null ? clipValue.length : 0f; }
        }

        public bool enabled
        {
            get
            {
                Now();
                return playing;
            }
            set
            {
                float now = Now();
                if (value && !playing)
                {
                    Start(now, false);
                }
                else if (!value && playing)
                {
                    baseTime = TimeAt(now);
                    playing = false;
                    fading = false;
                }
            }
        }

        // Seconds into the clip; it keeps growing past the length while a clip loops.
        public float time
        {
            get { return TimeAt(Now()); }
            set
            {
                float now = Now();
                baseTime = value;
                baseClock = now;
                eventCursor = value;
                cursorInclusive = true;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return speedValue; }
            set
            {
                float now = Now();
                baseTime = TimeAt(now);
                baseClock = now;
                speedValue = value;
            }
        }

        public float weight
        {
            get { return WeightAt(Now()); }
            set
            {
                Now();
                fading = false;
                weightValue = value;
            }
        }

        float Now()
        {
            if (owner != null)
            {
                owner.Advance(false);
            }
            return Time.time;
        }

        bool Ends
        {
            // WrapMode.Default counts as ending here, whatever the owning Animation's wrapMode is.
            // In Unity, Default takes the Animation's wrapMode, so a Loop set on the Animation
            // keeps such a clip playing there, while this stub stops and rewinds it at its length.
            get { return wrapValue != WrapMode.Loop && wrapValue != WrapMode.PingPong && wrapValue != WrapMode.ClampForever; }
        }

        float TimeAt(float now)
        {
            return playing ? baseTime + (now - baseClock) * speedValue : baseTime;
        }

        float WeightAt(float now)
        {
            if (!fading)
            {
                return weightValue;
            }
            return Mathf.Lerp(fadeFrom, fadeTo, fadeLength > 0f ? (now - fadeClock) / fadeLength : 1f);
        }

        internal void Start(float clock, bool rewind)
        {
            if (rewind)
            {
                baseTime = 0f;
            }
            playing = true;
            baseClock = clock;
            eventCursor = baseTime;
            cursorInclusive = true;
        }

        // Stops and rewinds, as Unity's Stop does.
        internal void StopNow()
        {
            playing = false;
            fading = false;
            weightValue = 0f;
            baseTime = 0f;
            eventCursor = 0f;
            cursorInclusive = true;
        }

        internal void SetWeight(float value)
        {
            fading = false;
            weightValue = value;
        }

        // Fades the weight from where it is now to target over length seconds; stops at 0 if asked.
        internal void FadeTo(float now, float target, float length, bool stopAtZero)
        {
            if (length <= 0f)
            {
                SetWeight(target);
                if (stopAtZero && target <= 0f)
                {
                    StopNow();
                }
                return;
            }
            fadeFrom = WeightAt(now);
            fadeTo = target;
            fadeClock = now;
            fadeLength = length;
            fadeStops = stopAtZero;
            fading = true;
        }

        // Brings the state up to the clock `now`, queues the events it passed on the owner, and
        // gives the clock at which it stopped (a clip's end, or a fade out), or NaN.
        internal float Advance(float now)
        {
            if (!playing)
            {
                return float.NaN;
            }
            float stopAt = float.NaN;
            if (fading && now >= fadeClock + fadeLength - 1e-5f)
            {
                if (fadeStops && fadeTo <= 0f)
                {
                    stopAt = fadeClock + fadeLength;
                }
                else
                {
                    SetWeight(fadeTo);
                }
            }
            if (Ends && speedValue > 0f)
            {
                float endClock = Mathf.Max(baseClock, baseClock + (length - baseTime) / speedValue);
                if (endClock <= now + 1e-5f && (float.IsNaN(stopAt) || endClock < stopAt))
                {
                    stopAt = endClock;
                }
            }
            float reached = TimeAt(float.IsNaN(stopAt) ? now : stopAt);
            if (wrapValue != WrapMode.Loop && wrapValue != WrapMode.PingPong)
            {
                reached = Mathf.Min(reached, length);
            }
            PassEvents(reached);
            if (!float.IsNaN(stopAt))
            {
                StopNow();
            }
            return stopAt;
        }

        // Queues the clip's events between the last point passed and `reached`, cycle by cycle for a looping clip.
        void PassEvents(float reached)
        {
            AnimationEvent[] events = clipValue != null ? clipValue.eventList : null;
            float from = eventCursor;
            bool inclusive = cursorInclusive;
            if (reached < from || (reached == from && !inclusive))
            {
                return;
            }
            eventCursor = reached;
            cursorInclusive = false;
            if (events == null || events.Length == 0 || owner == null)
            {
                return;
            }
            float period = wrapValue == WrapMode.Loop ? length : wrapValue == WrapMode.PingPong ? 2f * length : 0f;
            List<KeyValuePair<float, AnimationEvent>> passed = new List<KeyValuePair<float, AnimationEvent>>();
            int first = period > 0f ? Mathf.FloorToInt(from / period) : 0;
            int last = period > 0f ? Mathf.FloorToInt(reached / period) : 0;
            first = Math.Max(first, last - 100);
            for (int cycle = first; cycle <= last; cycle++)
            {
                foreach (AnimationEvent e in events)
                {
                    float forward = cycle * period + e.time;
                    float back = cycle * period + period - e.time;
                    if ((forward > from || (inclusive && forward == from)) && forward <= reached)
                    {
                        passed.Add(new KeyValuePair<float, AnimationEvent>(forward, e));
                    }
                    if (wrapValue == WrapMode.PingPong && back != forward && (back > from || (inclusive && back == from)) && back <= reached)
                    {
                        passed.Add(new KeyValuePair<float, AnimationEvent>(back, e));
                    }
                }
            }
            foreach (KeyValuePair<float, AnimationEvent> p in passed.OrderBy(x => x.Key))
            {
                owner.QueueEvent(p.Value, this);
            }
        }
    }
}
