// Stand-in for UnityEngine.ParticleSystem: the emission module (enabled, rate); no particles exist.
namespace UnityEngine
{
    /// <summary>
    /// Only Constant exists here, while Unity's enum also has Curve, TwoCurves and TwoConstants.
    /// </summary>
    public enum ParticleSystemCurveMode { Constant = 0 }

    public class ParticleSystem : Component
    {
        bool m_EmissionEnabled = true;
        MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A view of the system's emission settings: setting a property writes through to the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; curveMultiplier = 1f; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
