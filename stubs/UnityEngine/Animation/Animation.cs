// Stand-in for UnityEngine's legacy Animation component (engine stand-in; no Unity here): named AnimationStates that play for their clip's length (looping ones go on), timed cross-fades and a queue; clip events reach the object's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1,
        BasedOnClipBounds = 2,
        BasedOnUserBounds = 3
    }

    // Nothing moves. The states are worked out from Time.time whenever they are asked about; the
    // events a state passes are sent in the next fixed step (PlayerLoop.fixedStep), the one
    // per-frame hook the stand-in's core has for engine parts.
    public sealed class Animation : Behaviour, IEnumerable
    {
        static readonly List<Animation> all = new List<Animation>();

        // A clip waiting in the queue until every state has stopped.
        struct Queued
        {
            public string name;
            public float fadeLength;
            public PlayMode mode;
            public float queuedAt;
        }

        struct PassedEvent
        {
            public AnimationEvent evt;
            public AnimationState state;
        }

        List<AnimationState> states = new List<AnimationState>();
        List<Queued> queue = new List<Queued>();
        List<PassedEvent> passed = new List<PassedEvent>();
        float advancedAt = float.NaN;

        static Animation()
        {
            PlayerLoop.fixedStep += DeliverEvents;
        }

        public Animation()
        {
            lock (all)
            {
                all.Add(this);
            }
        }

        public AnimationClip clip { get; set; }
        /// <summary>
        /// Only held: the states here run whatever it says, while Unity, set to a BasedOn mode,
        /// stops animating an object that is not seen.
        /// </summary>
        public AnimationCullingType cullingType { get; set; }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }

        public bool isPlaying
        {
            get
            {
                Advance(false);
                return states.Exists(s => s.playing);
            }
        }

        public bool IsPlaying(string name)
        {
            Advance(false);
            AnimationState state = this[name];
            return state != null && state.playing;
        }

        // ---- clips ----

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("Animation.AddClip: clip is null.");
                return;
            }
            AnimationState state = new AnimationState(this, newName, clip);
            int index = states.FindIndex(s => s.name == newName);
            if (index >= 0)
            {
                states[index] = state;
            }
            else
            {
                states.Add(state);
            }
        }

        public void RemoveClip(string clipName)
        {
            states.RemoveAll(s => s.name == clipName);
            queue.RemoveAll(q => q.name == clipName);
        }

        // ---- playing ----

        public bool Play(PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = clip != null ? (states.Find(s => s.clip == clip) ?? this[clip.name]) : null;
            if (state == null)
            {
                Debug.LogWarning("Default clip could not be found in attached animations list.");
                return false;
            }
            return Play(state.name, mode);
        }

        // As Unity: a state already playing goes on from where it is; the others stop.
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            float now = Advance(false);
            AnimationState state = Find(animation);
            if (state == null)
            {
                return false;
            }
            StopOthers(state, mode, now, 0f);
            if (!state.playing)
            {
                state.Start(now, false);
            }
            state.SetWeight(1f);
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            float now = Advance(false);
            AnimationState state = Find(animation);
            if (state == null)
            {
                return;
            }
            FadeIn(state, fadeLength, mode, now, false);
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            float now = Advance(false);
            AnimationState state = Find(animation);
            if (state == null)
            {
                return;
            }
            if (!state.playing)
            {
                state.Start(now, false);
                state.SetWeight(0f);
            }
            state.FadeTo(now, targetWeight, fadeLength, false);
        }

        // PlayNow restarts the clip at once (Unity plays a copy of the state; here the state
        // itself restarts). CompleteOthers waits until every state has stopped.
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            return Queue(animation, 0f, queue, mode);
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            return Queue(animation, fadeLength, queue, mode);
        }

        public void Stop()
        {
            Advance(false);
            foreach (AnimationState state in states)
            {
                state.StopNow();
            }
            queue.Clear();
        }

        public void Stop(string name)
        {
            Advance(false);
            AnimationState state = this[name];
            if (state != null)
            {
                state.StopNow();
            }
            queue.RemoveAll(q => q.name == name);
        }

        // Nothing is posed here; the states are brought up to date.
        public void Sample()
        {
            Advance(false);
        }

        // Unity keeps a layer's states in step; here it changes nothing.
        public void SyncLayer(int layer)
        {
        }

        AnimationState Find(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
            }
            return state;
        }

        AnimationState Queue(string animation, float fadeLength, QueueMode queueMode, PlayMode mode)
        {
            float now = Advance(false);
            AnimationState state = Find(animation);
            if (state == null)
            {
                return null;
            }
            if (queueMode == QueueMode.PlayNow)
            {
                FadeIn(state, fadeLength, mode, now, true);
                return state;
            }
            queue.Add(new Queued { name = animation, fadeLength = fadeLength, mode = mode, queuedAt = now });
            Advance(true);
            return state;
        }

        void FadeIn(AnimationState state, float fadeLength, PlayMode mode, float clock, bool rewind)
        {
            StopOthers(state, mode, clock, fadeLength);
            if (!state.playing || rewind)
            {
                state.Start(clock, rewind);
                state.SetWeight(fadeLength > 0f ? 0f : 1f);
            }
            state.FadeTo(clock, 1f, fadeLength, false);
        }

        // Stops (or fades out over fadeLength) the other playing states of the layer, or all.
        void StopOthers(AnimationState state, PlayMode mode, float clock, float fadeLength)
        {
            foreach (AnimationState other in states)
            {
                if (other != state && other.playing && (mode == PlayMode.StopAll || other.layer == state.layer))
                {
                    other.FadeTo(clock, 0f, fadeLength, true);
                }
            }
        }

        // Brings every state up to Time.time; when all have stopped, the next queued clip starts
        // at the moment the last one stopped. Gives the time.
        internal float Advance(bool force)
        {
            float now = Time.time;
            if (!force && now == advancedAt)
            {
                return now;
            }
            advancedAt = now;
            float lastStop = float.NegativeInfinity;
            while (true)
            {
                bool anyPlaying = false;
                foreach (AnimationState state in states.ToArray())
                {
                    float stop = state.Advance(now);
                    if (!float.IsNaN(stop))
                    {
                        lastStop = Mathf.Max(lastStop, stop);
                    }
                    anyPlaying |= state.playing;
                }
                if (anyPlaying || queue.Count == 0)
                {
                    return now;
                }
                Queued next = queue[0];
                queue.RemoveAt(0);
                AnimationState queued = this[next.name];
                if (queued != null)
                {
                    float at = Mathf.Min(now, Mathf.Max(lastStop, next.queuedAt));
                    FadeIn(queued, next.fadeLength, next.mode, at, true);
                }
            }
        }

        internal void QueueEvent(AnimationEvent evt, AnimationState state)
        {
            passed.Add(new PassedEvent { evt = evt, state = state });
        }

        // ---- events ----

        // Each fixed step: every live Animation is brought up to date and the clip events it
        // passed are sent to the scripts on its object.
        static void DeliverEvents()
        {
            Animation[] list;
            lock (all)
            {
                all.RemoveAll(a => a.destroyed);
                list = all.ToArray();
            }
            foreach (Animation a in list)
            {
                if (a.gameObjectValue == null || a.gameObjectValue.isAsset || a.destroyed)
                {
                    continue;
                }
                try
                {
                    a.Advance(false);
                    if (a.passed.Count == 0)
                    {
                        continue;
                    }
                    PassedEvent[] events = a.passed.ToArray();
                    a.passed.Clear();
                    if (!a.isActiveAndEnabled)
                    {
                        continue;
                    }
                    foreach (PassedEvent e in events)
                    {
                        a.Fire(e.evt, e.state);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // As Unity: every script on the object with a method of that name gets it, with the
        // event's parameter that matches the method's argument.
        void Fire(AnimationEvent evt, AnimationState state)
        {
            bool received = false;
            foreach (MonoBehaviour mb in gameObjectValue.GetComponents<MonoBehaviour>())
            {
                Type parameter;
                if (mb.destroyed || !Receives(mb.GetType(), evt.functionName, out parameter))
                {
                    continue;
                }
                received |= Messages.Send(mb, evt.functionName, Argument(evt, parameter));
            }
            if (!received && evt.messageOptions == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("AnimationEvent '" + evt.functionName + "' on animation '" + state.name + "' has no receiver! Are you missing a component?");
            }
        }

        static bool Receives(Type type, string method, out Type parameter)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            bool found = false;
            parameter = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != method || m.GetParameters().Length > 1)
                    {
                        continue;
                    }
                    if (m.GetParameters().Length == 1)
                    {
                        parameter = m.GetParameters()[0].ParameterType;
                        return true;
                    }
                    found = true;
                }
            }
            return found;
        }

        static object Argument(AnimationEvent evt, Type parameter)
        {
            if (parameter == null)
            {
                return null;
            }
            if (parameter == typeof(float))
            {
                return evt.floatParameter;
            }
            if (parameter == typeof(int))
            {
                return evt.intParameter;
            }
            if (parameter == typeof(string))
            {
                return evt.stringParameter;
            }
            if (parameter == typeof(AnimationEvent))
            {
                return evt;
            }
            return typeof(Object).IsAssignableFrom(parameter) ? evt.objectReferenceParameter : null;
        }
    }
}
