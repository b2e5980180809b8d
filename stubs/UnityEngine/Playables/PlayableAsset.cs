// Stand-in for UnityEngine.Playables.IPlayableAsset, PlayableAsset and PlayableBinding.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    /// <summary>One output of an asset: for a timeline, a track (sourceObject) by its name (streamName).</summary>
    public struct PlayableBinding
    {
        public static readonly PlayableBinding[] None = new PlayableBinding[0];
        public static readonly double DefaultDuration = double.PositiveInfinity;

        internal PlayableBinding(Object sourceObject, string streamName, Type outputTargetType)
        {
            this.sourceObject = sourceObject; this.streamName = streamName; this.outputTargetType = outputTargetType;
        }
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
        public Type outputTargetType { get; }
    }

    [Serializable]
    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => PlayableBinding.DefaultDuration;
        public virtual IEnumerable<PlayableBinding> outputs => PlayableBinding.None;

        /// <summary>What a director plays of this asset: one clip over [0, duration) by default; a timeline gives its tracks' clips.</summary>
        internal virtual void BuildClips(PlayableGraph graph, GameObject owner, List<RuntimeClip> clips)
            => clips.Add(new RuntimeClip { playable = CreatePlayable(graph, owner), start = 0, end = duration });
    }
}
