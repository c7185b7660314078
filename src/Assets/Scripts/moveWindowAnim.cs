/*
 * Poses a set of transforms from a single value between 0 and 1: the anim entries move objects
 * between keyed point transforms, and the onlyRot entries rotate objects about chosen axes by a
 * scaled angle. Upd passes the same value to every entry, and ticking moveEditor in the Inspector
 * replays the stored value.
 */
using UnityEngine;

public class moveWindowAnim : MonoBehaviour
{
    public anim[] Anim;
    public onlyRot[] Rots;
    public float value;
    public bool moveEditor;

    /// <summary>
    /// Every entry in Anim and Rots gets the same value, and it is stored in value for the
    /// Inspector.
    /// </summary>
    public void Upd(float _f)
    {
        value = _f;
        for(int i = 0; i < Anim.Length; i++)
        {
            Anim[i].Upd(value);
        }
        for (int i = 0; i < Rots.Length; i++)
        {
            Rots[i].Upd(value);
        }
    }

    private void OnValidate()
    {
        if (moveEditor)
        {
            moveEditor = false;
            Upd(value);
        }
    }
    [System.Serializable]
    public class anim
    {
        public Transform[] objs;
        public Transform[] points;
        public float[] time;
        private int i1;
        private int i2;
        /// <summary>
        /// Finds the keyframes around _f: i1 is the last index whose time is at or below _f, and i2
        /// is the lowest index from 1 upward whose time is at or above it. Example: with time {0,
        /// 0.5, 1} and _f 0.25, i1 is 0 and i2 is 1, and InverseLerp gives 0.5, so the objects end
        /// halfway between points[0] and points[1].
        /// </summary>
        public void Upd(float _f)
        {
            _f = Mathf.Clamp(_f, 0f, 1f);
            for (int i = 0; i < time.Length; i++)
            {
                if (_f >= time[i])
                {
                    i1 = i;
                }
            }
            for (int i = time.Length - 1; i > 0; i--)
            {
                if (_f <= time[i])
                {
                    i2 = i;
                }
            }
            _f = Mathf.InverseLerp(time[i1], time[i2], _f);

            for (int i = 0; i < objs.Length; i++)
            {
                // All objs share the same point pair, so points needs one entry per time key, and
                // the object count does not matter.
                objs[i].position = Vector3.Lerp(points[i1].position, points[i2].position, _f);
                objs[i].rotation = Quaternion.Lerp(points[i1].rotation, points[i2].rotation, _f);
            }
        }
    }

    [System.Serializable]
    public class onlyRot
    {
        public Transform[] objs;
        public Transform[] def;
        public bool[] x;
        public bool[] y;
        public bool[] z;
        public float[] angle;
        public float[] time;
        private int i1;
        private int i2;
        /// <summary>
        /// Uses the same keyframe search as anim.Upd, then resets each object to def[i]'s rotation
        /// and turns it by _f times angle[i] about its world-space right, up or forward axis for
        /// each flag that is set.
        /// </summary>
        public void Upd(float _f)
        {
            _f = Mathf.Clamp(_f, 0f, 1f);
            for (int i = 0; i < time.Length; i++)
            {
                if (_f >= time[i])
                {
                    i1 = i;
                }
            }
            for (int i = time.Length - 1; i > 0; i--)
            {
                if (_f <= time[i])
                {
                    i2 = i;
                }
            }
            _f = Mathf.InverseLerp(time[i1], time[i2], _f);

            for (int i = 0; i < objs.Length; i++)
            {
                objs[i].rotation = def[i].rotation;
                if (x[i])
                {
                    objs[i].Rotate(objs[i].right, _f * angle[i],Space.World);
                }
                if (y[i])
                {
                    objs[i].Rotate(objs[i].up, _f * angle[i], Space.World);
                }
                if (z[i])
                {
                    objs[i].Rotate(objs[i].forward, _f * angle[i], Space.World);
                }
            }
        }
    }
}
