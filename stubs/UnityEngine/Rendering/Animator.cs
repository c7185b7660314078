// Stand-in for UnityEngine.Animator and RuntimeAnimatorController (Unity engine): the animator keeps its parameters,
// IK targets and the states asked for; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, float> m_Floats;
        [NonSerialized] Dictionary<string, int> m_Ints;
        [NonSerialized] Dictionary<string, bool> m_Bools;
        [NonSerialized] Dictionary<AvatarIKGoal, (Vector3 pos, Quaternion rot, float posWeight, float rotWeight)> m_IK;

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
        public void SetTrigger(string name) => Bools[name] = true;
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
    }
}
