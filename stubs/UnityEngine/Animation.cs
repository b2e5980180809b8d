// Stand-in for Unity's animation types: Animator (state name and parameters only), AnimationClip, AnimationCurve, Keyframe, WrapMode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4 }

    /// <summary>An animation asset. Length and looping are settable here so a view or test can give them.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; set => wrapMode = value ? WrapMode.Loop : WrapMode.Default; }
    }

    /// <summary>
    /// Keeps what the code sets: the state last played (by Play or CrossFade) and the parameters. Nothing is animated;
    /// the state's normalizedTime is the time since it was played times speed, over a length of 1 s.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        string m_State = "";
        float m_StateStart;

        public float playbackTime { get; set; }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_StateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public void SetBool(string name, bool value) => m_Params[name] = value;
        public void SetFloat(string name, float value) => m_Params[name] = value;
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    /// <summary>Keys sorted by time; Evaluate interpolates linearly between them and holds the end values outside.</summary>
    [Serializable]
    public class AnimationCurve : IRemapClone
    {
        Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set { m_Keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time > b.time) continue;
                float span = b.time - a.time;
                return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
            }
            return m_Keys[m_Keys.Length - 1].value;
        }

        object IRemapClone.CloneRemapped(Func<object, object> remap) => new AnimationCurve(m_Keys);
    }
}
