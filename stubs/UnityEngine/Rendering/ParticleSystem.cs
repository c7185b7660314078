// Stand-in for UnityEngine.ParticleSystem (Unity engine): holds its module settings (the module structs write through
// to the system, as Unity's do), keeps play state and a particle count raised by Emit; nothing is simulated or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        internal Vector3 m_Intersection, m_Normal, m_Velocity;
        internal Component m_Collider;
        public Vector3 intersection => m_Intersection;
        public Vector3 normal => m_Normal;
        public Vector3 velocity => m_Velocity;
        public Component colliderComponent => m_Collider;
    }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax, curveMultiplier;
            public AnimationCurve curveMin, curveMax;

            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = 0f; constantMax = constant; curveMultiplier = 1f; curveMin = null; curveMax = null; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; curveMin = null; curveMax = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; constantMin = 0f; constantMax = 0f; curveMultiplier = multiplier; curveMin = null; curveMax = curve; }

            public float constant { get => constantMax; set => constantMax = value; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }

            public float Evaluate(float time, float lerpFactor = 1f)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants: return constantMin + (constantMax - constantMin) * lerpFactor;
                    case ParticleSystemCurveMode.Curve: return curveMax != null ? curveMax.Evaluate(time) * curveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoCurves:
                        float a = curveMin != null ? curveMin.Evaluate(time) : 0f, b = curveMax != null ? curveMax.Evaluate(time) : 0f;
                        return (a + (b - a) * lerpFactor) * curveMultiplier;
                    default: return constantMax;
                }
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;
            public Gradient gradientMin, gradientMax;

            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = default; colorMax = color; gradientMin = null; gradientMax = null; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; gradientMin = null; gradientMax = null; }
            public MinMaxGradient(Gradient gradient) { mode = ParticleSystemGradientMode.Gradient; colorMin = default; colorMax = default; gradientMin = null; gradientMax = gradient; }

            public Color color { get => colorMax; set => colorMax = value; }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }

            public Color Evaluate(float time, float lerpFactor = 1f)
            {
                switch (mode)
                {
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(colorMin, colorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient: return gradientMax != null ? gradientMax.Evaluate(time) : default;
                    default: return colorMax;
                }
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct MainModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal MainModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            ParticleSystem S => m_ParticleSystem;
            public float duration { get => S.m_Duration; set => S.m_Duration = value; }
            public bool loop { get => S.m_Loop; set => S.m_Loop = value; }
            public bool playOnAwake { get => S.m_PlayOnAwake; set => S.m_PlayOnAwake = value; }
            public MinMaxCurve startDelay { get => S.m_StartDelay; set => S.m_StartDelay = value; }
            public MinMaxCurve startLifetime { get => S.m_StartLifetime; set => S.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => S.m_StartSpeed; set => S.m_StartSpeed = value; }
            /// <summary>
            /// Writes constantMax only, so a Curve-mode curve keeps its scale, whereas Unity's
            /// multiplier properties (here and in the other modules) scale the curve too.
            /// </summary>
            public float startSpeedMultiplier { get => S.m_StartSpeed.constant; set => S.m_StartSpeed.constant = value; }
            public MinMaxCurve startSize { get => S.m_StartSize; set => S.m_StartSize = value; }
            public MinMaxCurve startRotation { get => S.m_StartRotation; set => S.m_StartRotation = value; }
            public MinMaxGradient startColor { get => S.m_StartColor; set => S.m_StartColor = value; }
            public MinMaxCurve gravityModifier { get => S.m_GravityModifier; set => S.m_GravityModifier = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => S.m_SimulationSpace; set => S.m_SimulationSpace = value; }
            public Transform customSimulationSpace { get => S.m_CustomSimulationSpace; set => S.m_CustomSimulationSpace = value; }
            public float simulationSpeed { get => S.m_SimulationSpeed; set => S.m_SimulationSpeed = value; }
            public int maxParticles { get => S.m_MaxParticles; set => S.m_MaxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal EmissionModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            ParticleSystem S => m_ParticleSystem;
            public bool enabled { get => S.m_EmissionEnabled; set => S.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => S.m_RateOverTime; set => S.m_RateOverTime = value; }
            public float rateOverTimeMultiplier { get => S.m_RateOverTime.constant; set => S.m_RateOverTime.constant = value; }
            public MinMaxCurve rateOverDistance { get => S.m_RateOverDistance; set => S.m_RateOverDistance = value; }
            public float rateOverDistanceMultiplier { get => S.m_RateOverDistance.constant; set => S.m_RateOverDistance.constant = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal ShapeModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            ParticleSystem S => m_ParticleSystem;
            public bool enabled { get => S.m_ShapeEnabled; set => S.m_ShapeEnabled = value; }
            public float radius { get => S.m_ShapeRadius; set => S.m_ShapeRadius = value; }
            public float angle { get => S.m_ShapeAngle; set => S.m_ShapeAngle = value; }
            public Vector3 position { get => S.m_ShapePosition; set => S.m_ShapePosition = value; }
            public Vector3 rotation { get => S.m_ShapeRotation; set => S.m_ShapeRotation = value; }
            public Vector3 scale { get => S.m_ShapeScale; set => S.m_ShapeScale = value; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal CollisionModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            ParticleSystem S => m_ParticleSystem;
            public bool enabled { get => S.m_CollisionEnabled; set => S.m_CollisionEnabled = value; }
            public MinMaxCurve bounce { get => S.m_Bounce; set => S.m_Bounce = value; }
            public float bounceMultiplier { get => S.m_Bounce.constant; set => S.m_Bounce.constant = value; }
            public MinMaxCurve dampen { get => S.m_Dampen; set => S.m_Dampen = value; }
            public float dampenMultiplier { get => S.m_Dampen.constant; set => S.m_Dampen.constant = value; }
            public MinMaxCurve lifetimeLoss { get => S.m_LifetimeLoss; set => S.m_LifetimeLoss = value; }
            public bool sendCollisionMessages { get => S.m_SendCollisionMessages; set => S.m_SendCollisionMessages = value; }
        }

        public struct TriggerModule
        {
            readonly ParticleSystem m_ParticleSystem;
            internal TriggerModule(ParticleSystem ps) { m_ParticleSystem = ps; }
            public void SetCollider(int index, Component collider)
            {
                var l = m_ParticleSystem.m_TriggerColliders ??= new System.Collections.Generic.List<Component>();
                while (l.Count <= index) l.Add(null);
                l[index] = collider;
            }
            public Component GetCollider(int index) => m_ParticleSystem.m_TriggerColliders is { } l && index < l.Count ? l[index] : null;
        }

        [System.NonSerialized] internal System.Collections.Generic.List<Component> m_TriggerColliders;
        public TriggerModule trigger => new TriggerModule(this);

        float m_Duration = 5f;
        bool m_Loop = true, m_PlayOnAwake = true;
        MinMaxCurve m_StartDelay = 0f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotation = 0f, m_GravityModifier = 0f;
        MinMaxGradient m_StartColor = Color.white;
        ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
        Transform m_CustomSimulationSpace;
        float m_SimulationSpeed = 1f;
        int m_MaxParticles = 1000;
        bool m_EmissionEnabled = true;
        MinMaxCurve m_RateOverTime = 10f, m_RateOverDistance = 0f;
        bool m_ShapeEnabled = true;
        float m_ShapeRadius = 1f, m_ShapeAngle = 25f;
        Vector3 m_ShapePosition, m_ShapeRotation, m_ShapeScale = Vector3.one;
        bool m_CollisionEnabled, m_SendCollisionMessages;
        MinMaxCurve m_Bounce = 1f, m_Dampen = 0f, m_LifetimeLoss = 0f;

        enum State { Initial, Playing, Paused, Stopped }
        [NonSerialized] State m_State;
        [NonSerialized] int m_Count;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public CollisionModule collision => new CollisionModule(this);

        State Current => m_State == State.Initial ? (m_PlayOnAwake && gameObject.activeInHierarchy ? State.Playing : State.Stopped) : m_State;

        public bool isPlaying => Current == State.Playing;
        public bool isPaused => Current == State.Paused;
        public bool isEmitting => Current == State.Playing && m_EmissionEnabled;
        public bool isStopped => Current == State.Stopped && m_Count == 0;
        public int particleCount => m_Count;
        /// <summary>
        /// Only stores the value and never advances, whereas Unity's time moves on while the system
        /// plays.
        /// </summary>
        public float time { get; set; }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_State = State.Playing; }
        public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_State = State.Paused; }
        /// <summary>
        /// Nothing is simulated, so after StopEmitting the particle count stays as it was, and
        /// IsAlive stays true and isStopped false, whereas Unity's particles die off over their
        /// lifetime.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Systems(withChildren))
            {
                p.m_State = State.Stopped;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Count = 0;
            }
        }
        public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_Count = 0; }
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var p in Systems(withChildren)) if (p.Current == State.Playing || p.Current == State.Paused || p.m_Count > 0) return true;
            return false;
        }
        /// <summary>
        /// Particles never expire here, only Clear or StopEmittingAndClear empties them: with
        /// maxParticles 1000 and 995 alive, Emit(10) gives 1000 and stays 1000.
        /// </summary>
        public void Emit(int count) { if (count > 0) m_Count = Math.Min(m_MaxParticles, m_Count + count); }

        /// <summary>
        /// Always clears the list and returns 0, whereas Unity fills it with the collisions
        /// recorded against go.
        /// </summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents?.Clear();
            return 0;
        }
        /// <summary>
        /// Returns 0 and leaves the array untouched, whereas Unity writes the recorded collisions
        /// into it.
        /// </summary>
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents) => 0;
    }
}
