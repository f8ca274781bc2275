// Stand-in for UnityEngine's AnimationCurve, Keyframe and WrapMode (engine stand-in; no Unity here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Same numbers as Unity's: Clamp and Once are one value.
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Unity's Keyframe also has inWeight, outWeight and weightedMode. This stub has none of
        /// them, so every segment is an unweighted Hermite.
        /// </summary>
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            this.inTangent = 0f;
            this.outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Keys sorted by time; between two keys the value follows a cubic Hermite
    // spline using the left key's outTangent and the right key's inTangent
    // (slopes in value per second). Outside the keys, preWrapMode and
    // postWrapMode decide: Loop repeats, PingPong goes back and forth, and the
    // other modes hold the end key's value.
    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// Unity's AnimationCurve also has RemoveKey, MoveKey, SmoothTangents and the Linear,
        /// EaseInOut and Constant builders. This stub has none of them.
        /// </summary>
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>();
                if (value != null)
                {
                    m_Keys.AddRange(value);
                    SortKeys();
                }
            }
        }

        // The number of keys (not the time span).
        public int length
        {
            get { return m_Keys.Count; }
        }

        public Keyframe this[int index]
        {
            get { return m_Keys[index]; }
        }

        // Inserts the key in time order and gives its index, or -1 when a key
        // already sits at that time.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_Keys.Count && m_Keys[index].time == key.time)
            {
                return -1;
            }
            m_Keys.Insert(index, key);
            return index;
        }

        // Adds a key whose tangents are the slope between its neighbours.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0)
            {
                return index;
            }
            int prev = index > 0 ? index - 1 : index;
            int next = index < m_Keys.Count - 1 ? index + 1 : index;
            float slope = 0f;
            if (prev != next)
            {
                Keyframe a = m_Keys[prev];
                Keyframe b = m_Keys[next];
                slope = (b.value - a.value) / (b.time - a.time);
            }
            m_Keys[index] = new Keyframe(time, value, slope, slope);
            return index;
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1)
            {
                return m_Keys[0].value;
            }

            Keyframe first = m_Keys[0];
            Keyframe last = m_Keys[count - 1];
            float span = last.time - first.time;

            if (time < first.time || time > last.time)
            {
                WrapMode mode = time < first.time ? preWrapMode : postWrapMode;
                if (span <= 0f)
                {
                    return time < first.time ? first.value : last.value;
                }
                if (mode == WrapMode.Loop)
                {
                    time = first.time + Mathf.Repeat(time - first.time, span);
                }
                else if (mode == WrapMode.PingPong)
                {
                    time = first.time + Mathf.PingPong(time - first.time, span);
                }
                else
                {
                    return time < first.time ? first.value : last.value;
                }
            }

            // The segment [i, i + 1] holding time.
            int lo = 0;
            int hi = count - 2;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (m_Keys[mid].time <= time)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            return Hermite(m_Keys[lo], m_Keys[lo + 1], time);
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            // An infinite tangent makes a step: hold the left value.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        private void SortKeys()
        {
            // A stable sort by time.
            Keyframe[] sorted = m_Keys.ToArray();
            float[] times = new float[sorted.Length];
            int[] order = new int[sorted.Length];
            for (int i = 0; i < sorted.Length; i++)
            {
                times[i] = sorted[i].time;
                order[i] = i;
            }
            Array.Sort(order, (p, q) =>
            {
                int c = times[p].CompareTo(times[q]);
                return c != 0 ? c : p.CompareTo(q);
            });
            m_Keys.Clear();
            for (int i = 0; i < order.Length; i++)
            {
                m_Keys.Add(sorted[order[i]]);
            }
        }
    }
}
