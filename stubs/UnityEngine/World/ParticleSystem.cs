// Stand-in for UnityEngine.ParticleSystem: play state and the emission module (enabled, rate); no particles exist.
namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public class ParticleSystem : Component
    {
        bool? m_Playing;
        bool m_Paused;
        bool m_EmissionEnabled = true;
        MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);

        /// <summary>Whether the system plays from the start (Unity's main.playOnAwake).</summary>
        public bool playOnAwake = true;

        public bool isPlaying => (m_Playing ?? playOnAwake) && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !(m_Playing ?? playOnAwake) && !m_Paused;
        public bool isEmitting => isPlaying && m_EmissionEnabled;
        public int particleCount => 0;
        public EmissionModule emission => new EmissionModule(this);

        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { p.m_Playing = true; p.m_Paused = false; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => { p.m_Playing = false; p.m_Paused = false; });
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) => Each(withChildren, p => { if (p.isPlaying) { p.m_Playing = false; p.m_Paused = true; } });
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying;

        void Each(bool withChildren, System.Action<ParticleSystem> a)
        {
            if (!withChildren) { a(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
        }

        /// <summary>A view of the system's emission settings: setting a property writes through to the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
            public float rateOverTimeMultiplier { get => m_System.m_RateOverTime.constant; set => m_System.m_RateOverTime.constant = value; }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
            /// <summary>t (0..1) blends between the two constants; a single constant is returned as is.</summary>
            public float Evaluate(float time, float lerpFactor = 1f) => mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, lerpFactor) : constantMax;
        }
    }
}
