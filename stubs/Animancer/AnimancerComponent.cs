// Stand-in for Animancer's AnimancerComponent: one state per clip, Play/CrossFade, advanced each frame by Time.deltaTime * Speed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Animancer
{
    public class AnimancerComponent : MonoBehaviour
    {
        public const float DefaultFadeDuration = 0.25f;

        [NonSerialized] StateDictionary m_States;

        /// <summary>Speed of every state (Animancer's Playable.Speed).</summary>
        public float Speed { get; set; } = 1f;
        public StateDictionary States => m_States ?? (m_States = new StateDictionary());

        /// <summary>Plays the clip at once (weight 1) and stops the others; a state already playing goes on from its time.</summary>
        public AnimancerState Play(AnimationClip clip)
        {
            AnimancerState state = States.GetOrCreate(clip);
            foreach (AnimancerState other in States)
                if (other != state) other.Stop();
            state.Play();
            state.StartFade(1f, 0f);
            States.Current = state;
            return state;
        }

        /// <summary>Fades the clip in and the others out over fadeDuration seconds.</summary>
        public AnimancerState CrossFade(AnimationClip clip, float fadeDuration = DefaultFadeDuration)
        {
            if (fadeDuration <= 0f) return Play(clip);
            AnimancerState state = States.GetOrCreate(clip);
            foreach (AnimancerState other in States)
                if (other != state && other.IsPlaying) other.StartFade(0f, fadeDuration);
            state.Play();
            state.StartFade(1f, fadeDuration);
            States.Current = state;
            return state;
        }

        void Update()
        {
            float dt = Time.deltaTime * Speed;
            foreach (AnimancerState s in States.ToArray()) s.Update(dt);
        }
    }

    /// <summary>The component's states, one per clip.</summary>
    public sealed class StateDictionary : IEnumerable<AnimancerState>
    {
        readonly Dictionary<AnimationClip, AnimancerState> m_States = new Dictionary<AnimationClip, AnimancerState>();

        /// <summary>The state last played.</summary>
        public AnimancerState Current { get; internal set; }
        public AnimancerState GetOrCreate(AnimationClip clip)
        {
            if (clip == null) throw new ArgumentNullException(nameof(clip));
            if (!m_States.TryGetValue(clip, out AnimancerState state)) m_States[clip] = state = new ClipState(clip);
            return state;
        }
        internal AnimancerState[] ToArray() => new List<AnimancerState>(m_States.Values).ToArray();
        public IEnumerator<AnimancerState> GetEnumerator() => ((IEnumerable<AnimancerState>)ToArray()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
