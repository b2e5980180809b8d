// Stand-in for Animancer's AnimancerState and ClipState: one animation's playing state (time, speed, weight and fade, OnEnd).
using System;
using UnityEngine;

namespace Animancer
{
    public abstract class AnimancerState
    {
        float m_FadeSpeed;
        bool m_EndFired;

        public abstract AnimationClip Clip { get; }
        public virtual float Length => 0f;
        public virtual bool IsLooping => false;

        public bool IsPlaying { get; set; }
        public float Speed { get; set; } = 1f;
        public float Time { get; set; }
        public float Weight { get; set; }
        public float TargetWeight { get; private set; }

        /// <summary>Called once when a non-looping animation passes its end; cleared whenever the state is played again.</summary>
        public Action OnEnd { get; set; }

        public void Play()
        {
            IsPlaying = true;
            OnEnd = null;
            m_EndFired = false;
        }
        /// <summary>Stops and rewinds to the start.</summary>
        public void Stop()
        {
            IsPlaying = false;
            Time = 0f;
            Weight = TargetWeight = 0f;
            m_FadeSpeed = 0f;
            m_EndFired = false;
        }
        public void StartFade(float targetWeight, float fadeDuration)
        {
            TargetWeight = targetWeight;
            if (fadeDuration <= 0f) { Weight = targetWeight; m_FadeSpeed = 0f; }
            else m_FadeSpeed = Math.Abs(Weight - targetWeight) / fadeDuration;
        }

        /// <summary>One frame: time advances by deltaTime * Speed, the weight fades, a faded-out state stops, the end fires.</summary>
        internal void Update(float deltaTime)
        {
            if (!IsPlaying) return;
            Time += deltaTime * Speed;
            if (m_FadeSpeed != 0f)
            {
                Weight = Mathf.MoveTowards(Weight, TargetWeight, m_FadeSpeed * Math.Abs(deltaTime));
                if (Math.Abs(Weight - TargetWeight) < 1e-4f) { Weight = TargetWeight; m_FadeSpeed = 0f; }
                if (Weight == 0f && TargetWeight == 0f) { Stop(); return; }
            }
            if (!IsLooping && !m_EndFired && Length > 0f && (Speed >= 0f ? Time >= Length - 1e-4f : Time <= 0f))
            {
                m_EndFired = true;
                OnEnd?.Invoke();
            }
        }

        public override string ToString() => (Clip != null ? Clip.name : "state") + " (Time " + Time + ", Weight " + Weight + (IsPlaying ? ", playing" : "") + ")";
    }

    public class ClipState : AnimancerState
    {
        readonly AnimationClip m_Clip;
        public ClipState(AnimationClip clip) { m_Clip = clip ?? throw new ArgumentNullException(nameof(clip)); }
        public override AnimationClip Clip => m_Clip;
        public override float Length => m_Clip.length;
        public override bool IsLooping => m_Clip.isLooping;
    }
}
