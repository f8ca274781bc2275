// Stand-in for UnityEngine's AnimationClip and AnimationEvent (engine stand-in; no Unity here): a clip is a name, a length, a wrap mode and its events; no curves are sampled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        // Sorted by time; replaced, never changed in place, so copies of the clip stay apart.
        internal AnimationEvent[] eventList = new AnimationEvent[0];

        public AnimationClip()
        {
        }

        public float length { get; private set; }
        public WrapMode wrapMode { get; set; }

        // As Unity, the clip copies the event: changing it afterwards does not change the clip.
        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null)
            {
                throw new ArgumentNullException("evt");
            }
            List<AnimationEvent> list = new List<AnimationEvent>(eventList);
            int at = list.FindLastIndex(e => e.time <= evt.time) + 1;
            list.Insert(at, evt.Copy());
            eventList = list.ToArray();
        }

        // Nothing is animated here; as in Unity, the clip lasts until the last key of its curves.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve == null)
            {
                return;
            }
            foreach (Keyframe key in curve.keys)
            {
                length = Mathf.Max(length, key.time);
            }
        }
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = "";
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;

        internal AnimationEvent Copy()
        {
            return (AnimationEvent)MemberwiseClone();
        }
    }
}
