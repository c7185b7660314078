// Stand-in for UnityEngine.Animator, RuntimeAnimatorController, AnimationClip and AnimationEvent (Unity engine): the
// animator keeps its parameters, IK targets and the states asked for, and moves no bones. A controller here is its list
// of clips (animationClips): a trigger (SetTrigger) named like one of them plays that clip from its start, for its length
// scaled by the animator's speed and by the float parameter the controller names in speedParameter (Unity: the state's
// speed multiplier); each AnimationEvent of the clip calls its function on the animator's game object, as SendMessage
// does, when the clip passes its time. A trigger set while a clip plays waits till it ends; a disabled animator stops it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName = "";
        public float time;
    }

    public class AnimationClip : Object
    {
        private AnimationEvent[] m_Events = new AnimationEvent[0];
        public float length;
        public AnimationEvent[] events { get => (AnimationEvent[])m_Events.Clone(); set => m_Events = value != null ? (AnimationEvent[])value.Clone() : new AnimationEvent[0]; }
        internal AnimationEvent[] eventData => m_Events;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public string speedParameter { get; set; } = "";
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, float> m_Floats;
        [NonSerialized] Dictionary<string, int> m_Ints;
        [NonSerialized] Dictionary<string, bool> m_Bools;
        [NonSerialized] Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posWeight, float rotWeight)> m_IK;
        [NonSerialized] AnimationClip m_Clip;
        [NonSerialized] float m_Time;

        Dictionary<string, float> Floats => m_Floats ??= new Dictionary<string, float>();
        Dictionary<string, int> Ints => m_Ints ??= new Dictionary<string, int>();
        Dictionary<string, bool> Bools => m_Bools ??= new Dictionary<string, bool>();
        Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posWeight, float rotWeight)> IK => m_IK ??= new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        internal string currentState { get; private set; }
        internal Vector3 lookAtPosition { get; private set; }
        internal float lookAtWeight { get; private set; }

        public void SetFloat(string name, float value) => Floats[name] = value;
        public float GetFloat(string name) => Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => Ints[name] = value;
        public int GetInteger(string name) => Ints.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) => Bools[name] = value;
        public bool GetBool(string name) => Bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) { Bools[name] = true; if (m_Clip == null) StartTriggered(); }
        public void ResetTrigger(string name) => Bools[name] = false;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { IK.TryGetValue(goal, out var e); e.pos = goalPosition; IK[goal] = e; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { IK.TryGetValue(goal, out var e); e.rot = goalRotation; IK[goal] = e; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { IK.TryGetValue(goal, out var e); e.posWeight = value; IK[goal] = e; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { IK.TryGetValue(goal, out var e); e.rotWeight = value; IK[goal] = e; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) => IK.TryGetValue(goal, out var e) ? e.pos : default;
        public Quaternion GetIKRotation(AvatarIKGoal goal) => IK.TryGetValue(goal, out var e) ? e.rot : default;
        public float GetIKPositionWeight(AvatarIKGoal goal) => IK.TryGetValue(goal, out var e) ? e.posWeight : 0f;
        public float GetIKRotationWeight(AvatarIKGoal goal) => IK.TryGetValue(goal, out var e) ? e.rotWeight : 0f;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) => lookAtWeight = weight;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => currentState = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => currentState = stateName;

        // ---- clips ----
        static readonly List<Animator> s_Playing = new List<Animator>();

        // The clip of a set trigger starts (the trigger is used up).
        void StartTriggered()
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (c == null || c.animationClips == null) return;
            foreach (AnimationClip clip in c.animationClips)
                if (clip != null && Bools.TryGetValue(clip.name, out bool set) && set)
                {
                    Bools[clip.name] = false;
                    m_Clip = clip; m_Time = 0f;
                    currentState = clip.name;
                    if (!s_Playing.Contains(this)) s_Playing.Add(this);
                    Fire(float.NegativeInfinity, 0f);
                    return;
                }
        }

        void Fire(float from, float to)
        {
            foreach (AnimationEvent e in m_Clip.eventData)
                if (e != null && e.time > from && e.time <= to && m_Clip != null && gameObject != null)
                    gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
        }

        // The player loop's animation update, after Update: the playing clips move on by the frame's time.
        public static void EngineStep(float dt)
        {
            foreach (Animator a in s_Playing.ToArray())
            {
                if (a == null || a.m_Clip == null || !a.isActiveAndEnabled)
                {
                    if (a != null) a.m_Clip = null;
                    s_Playing.Remove(a);
                    continue;
                }
                RuntimeAnimatorController c = a.runtimeAnimatorController;
                float mult = c != null && !string.IsNullOrEmpty(c.speedParameter) ? a.GetFloat(c.speedParameter) : 1f;
                float t = a.m_Time + dt * a.speed * mult;
                a.Fire(a.m_Time, Math.Min(t, a.m_Clip.length));
                a.m_Time = t;
                if (a.m_Clip != null && t >= a.m_Clip.length)
                {
                    a.m_Clip = null;
                    s_Playing.Remove(a);
                    a.StartTriggered();
                }
            }
        }
    }
}
