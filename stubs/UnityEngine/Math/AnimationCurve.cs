// Stand-in for UnityEngine.AnimationCurve / Keyframe / WrapMode (Unity engine): keyed curve evaluated with Hermite tangents.
using System;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum WeightedMode { None = 0, In = 1, Out = 2, Both = 3 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public WeightedMode weightedMode;

        public Keyframe(float time, float value) : this(time, value, 0F, 0F) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
            inWeight = 1F / 3F; outWeight = 1F / 3F; weightedMode = WeightedMode.None;
        }
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight) : this(time, value, inTangent, outTangent)
        {
            this.inWeight = inWeight; this.outWeight = outWeight;
        }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        public Keyframe[] m_Curve = new Keyframe[0];
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Curve == null ? new Keyframe[0] : (Keyframe[])m_Curve.Clone();
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }
        public Keyframe this[int index] => m_Curve[index];
        public int length => m_Curve == null ? 0 : m_Curve.Length;

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            var list = new System.Collections.Generic.List<Keyframe>(m_Curve ?? new Keyframe[0]);
            for (int i = 0; i < list.Count; i++) if (list[i].time == key.time) return -1;
            int idx = 0;
            while (idx < list.Count && list[idx].time < key.time) idx++;
            list.Insert(idx, key);
            m_Curve = list.ToArray();
            return idx;
        }
        public int MoveKey(int index, Keyframe key)
        {
            RemoveKey(index);
            return AddKey(key);
        }
        public void RemoveKey(int index)
        {
            var list = new System.Collections.Generic.List<Keyframe>(m_Curve);
            list.RemoveAt(index);
            m_Curve = list.ToArray();
        }
        public void SmoothTangents(int index, float weight)
        {
            if (index <= 0 || index >= length - 1) return;
            Keyframe p = m_Curve[index - 1], k = m_Curve[index], n = m_Curve[index + 1];
            float t = ((k.value - p.value) / (k.time - p.time) + (n.value - k.value) / (n.time - k.time)) * 0.5F * (1F - weight);
            m_Curve[index].inTangent = t; m_Curve[index].outTangent = t;
        }

        /// <summary>
        /// inWeight, outWeight and weightedMode are ignored here, so every segment is a plain cubic
        /// Hermite built from the tangents alone; Unity bends segments whose keys carry weights.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = length;
            if (n == 0) return 0F;
            if (n == 1) return m_Curve[0].value;
            float start = m_Curve[0].time, end = m_Curve[n - 1].time, span = end - start;
            if (time < start) time = Wrap(time, start, span, preWrapMode);
            else if (time > end) time = Wrap(time, start, span, postWrapMode);
            if (time <= start) return m_Curve[0].value;
            if (time >= end) return m_Curve[n - 1].value;
            int i = 0;
            while (i < n - 2 && time >= m_Curve[i + 1].time) i++;
            Keyframe k0 = m_Curve[i], k1 = m_Curve[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0F) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2F * t3 - 3F * t2 + 1F) * k0.value + (t3 - 2F * t2 + t) * m0 + (t3 - t2) * m1 + (-2F * t3 + 3F * t2) * k1.value;
        }
        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0F) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
            return time;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0.0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0.0f, 0.0f), new Keyframe(timeEnd, valueEnd, 0.0f, 0.0f));
        }

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (length != other.length || preWrapMode != other.preWrapMode || postWrapMode != other.postWrapMode) return false;
            for (int i = 0; i < length; i++) if (!m_Curve[i].Equals(other.m_Curve[i])) return false;
            return true;
        }
        public override int GetHashCode() => length.GetHashCode();
    }
}
