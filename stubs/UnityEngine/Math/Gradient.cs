// Stand-in for UnityEngine.Gradient / GradientColorKey / GradientAlphaKey (Unity engine): color gradient evaluated by its keys.
using System;

namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1, PerceptualBlend = 2 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        public GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])(m_ColorKeys ?? new GradientColorKey[0]).Clone();
            set { m_ColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone(); Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])(m_AlphaKeys ?? new GradientAlphaKey[0]).Clone();
            set { m_AlphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone(); Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white;
            var ck = m_ColorKeys;
            if (ck != null && ck.Length > 0)
            {
                // PerceptualBlend falls through to the same straight linear blend as Blend here;
                // Unity blends that mode in a perceptual color space.
                int i = Find(ck.Length, k => ck[k].time, time);
                if (i < 0) c = ck[0].color;
                else if (i >= ck.Length - 1) c = ck[ck.Length - 1].color;
                else if (mode == GradientMode.Fixed) c = ck[i + 1].color;
                else c = Color.LerpUnclamped(ck[i].color, ck[i + 1].color, Frac(ck[i].time, ck[i + 1].time, time));
            }
            float alpha = 1f;
            var ak = m_AlphaKeys;
            if (ak != null && ak.Length > 0)
            {
                int i = Find(ak.Length, k => ak[k].time, time);
                if (i < 0) alpha = ak[0].alpha;
                else if (i >= ak.Length - 1) alpha = ak[ak.Length - 1].alpha;
                else if (mode == GradientMode.Fixed) alpha = ak[i + 1].alpha;
                else alpha = Mathf.LerpUnclamped(ak[i].alpha, ak[i + 1].alpha, Frac(ak[i].time, ak[i + 1].time, time));
            }
            c.a = alpha;
            return c;
        }
        // Index of the last key at or before time (-1 if before the first key).
        static int Find(int count, Func<int, float> timeOf, float time)
        {
            int i = -1;
            while (i + 1 < count && timeOf(i + 1) <= time) i++;
            return i;
        }
        static float Frac(float t0, float t1, float t) => t1 > t0 ? (t - t0) / (t1 - t0) : 1f;

        public override bool Equals(object o) => o is Gradient g && Equals(g);
        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (mode != other.mode || m_ColorKeys.Length != other.m_ColorKeys.Length || m_AlphaKeys.Length != other.m_AlphaKeys.Length) return false;
            for (int i = 0; i < m_ColorKeys.Length; i++) if (m_ColorKeys[i].color != other.m_ColorKeys[i].color || m_ColorKeys[i].time != other.m_ColorKeys[i].time) return false;
            for (int i = 0; i < m_AlphaKeys.Length; i++) if (m_AlphaKeys[i].alpha != other.m_AlphaKeys[i].alpha || m_AlphaKeys[i].time != other.m_AlphaKeys[i].time) return false;
            return true;
        }
        public override int GetHashCode() => mode.GetHashCode();
    }
}
