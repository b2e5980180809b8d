// Stand-in for UnityEngine.Playables' graph values: PlayableGraph, Playable, ScriptPlayable<T>, the playable extension
// methods, FrameData and PlayState. A graph is a list of playables (each may carry a behaviour, a local time and a play
// state); PlayableDirector evaluates them, nothing else runs a graph.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public struct FrameData
    {
        public enum EvaluationType { Evaluate, Playback }

        public ulong frameId { get; internal set; }
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public float effectiveWeight { get; internal set; }
        public double effectiveParentDelay { get; internal set; }
        public float effectiveParentSpeed { get; internal set; }
        public float effectiveSpeed { get; internal set; }
        public EvaluationType evaluationType { get; internal set; }
        public bool seekOccurred { get; internal set; }
        public bool timeLooped { get; internal set; }
        public bool timeHeld { get; internal set; }
    }

    internal sealed class PlayableNode
    {
        internal GraphData graph;
        internal IPlayableBehaviour behaviour;
        internal double time, duration = double.PositiveInfinity;
        internal PlayState state = PlayState.Playing;
        internal bool destroyed;
    }

    internal sealed class GraphData
    {
        internal string name;
        internal IExposedPropertyTable resolver;
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        internal bool started, playing, destroyed;

        internal void Start()
        {
            if (started || destroyed) return;
            started = true;
            foreach (PlayableNode n in nodes.ToArray()) n.behaviour?.OnGraphStart(new Playable(n));
        }
        internal void Stop()
        {
            playing = false;
            if (!started) return;
            started = false;
            foreach (PlayableNode n in nodes.ToArray()) n.behaviour?.OnGraphStop(new Playable(n));
        }
        internal void Destroy()
        {
            if (destroyed) return;
            Stop();
            destroyed = true;
            foreach (PlayableNode n in nodes.ToArray()) DestroyNode(n);
        }
        internal static void DestroyNode(PlayableNode n)
        {
            if (n.destroyed) return;
            n.destroyed = true;
            n.behaviour?.OnPlayableDestroy(new Playable(n));
        }
    }

    public struct PlayableGraph
    {
        internal GraphData m_Data;

        public static PlayableGraph Create(string name) => new PlayableGraph { m_Data = new GraphData { name = name } };
        public bool IsValid() => m_Data != null && !m_Data.destroyed;
        public void Destroy() => m_Data?.Destroy();
        public IExposedPropertyTable GetResolver() => m_Data?.resolver;
        public void SetResolver(IExposedPropertyTable resolver) { if (m_Data != null) m_Data.resolver = resolver; }

        internal PlayableNode AddNode(IPlayableBehaviour behaviour)
        {
            if (!IsValid()) throw new InvalidOperationException("The PlayableGraph is invalid. It was either never created or destroyed.");
            var n = new PlayableNode { graph = m_Data, behaviour = behaviour };
            m_Data.nodes.Add(n);
            return n;
        }
    }

    public struct PlayableHandle : IEquatable<PlayableHandle>
    {
        internal PlayableNode m_Node;
        public bool Equals(PlayableHandle other) => ReferenceEquals(m_Node, other.m_Node);
        public override bool Equals(object obj) => obj is PlayableHandle h && Equals(h);
        public override int GetHashCode() => m_Node?.GetHashCode() ?? 0;
        public static bool operator ==(PlayableHandle a, PlayableHandle b) => a.Equals(b);
        public static bool operator !=(PlayableHandle a, PlayableHandle b) => !a.Equals(b);
    }

    public interface IPlayable { PlayableHandle GetHandle(); }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        readonly PlayableHandle m_Handle;
        internal Playable(PlayableNode node) { m_Handle = new PlayableHandle { m_Node = node }; }
        internal Playable(PlayableHandle handle) { m_Handle = handle; }

        public static Playable Null => default;
        /// <summary>
        /// The inputCount argument is ignored, and a playable here has no input or output ports; in
        /// Unity, inputCount sets the number of inputs the new playable has.
        /// </summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph.AddNode(null));
        public PlayableHandle GetHandle() => m_Handle;

        public bool Equals(Playable other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => m_Handle.GetHashCode();
    }

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableHandle m_Handle;
        ScriptPlayable(PlayableHandle handle) { m_Handle = handle; }

        /// <summary>The behaviour is a copy of the template (ICloneable, as PlayableBehaviour is), or a new T without one.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template == null ? new T() : template is ICloneable c ? (T)c.Clone() : template;
            var p = new ScriptPlayable<T>(new PlayableHandle { m_Node = graph.AddNode(behaviour) });
            behaviour.OnPlayableCreate(p);
            return p;
        }
        public PlayableHandle GetHandle() => m_Handle;
        public T GetBehaviour() => m_Handle.m_Node?.behaviour as T;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_Handle);
        public bool Equals(ScriptPlayable<T> other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is ScriptPlayable<T> p && Equals(p);
        public override int GetHashCode() => m_Handle.GetHashCode();
    }

    public static class PlayableExtensions
    {
        static PlayableNode N<U>(U p) where U : struct, IPlayable => p.GetHandle().m_Node;
        public static double GetTime<U>(this U playable) where U : struct, IPlayable => N(playable)?.time ?? 0;
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { if (N(playable) != null) N(playable).time = value; }
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable { if (N(playable) != null) N(playable).duration = value; }
        public static void Play<U>(this U playable) where U : struct, IPlayable { if (N(playable) != null) N(playable).state = PlayState.Playing; }
        public static void Pause<U>(this U playable) where U : struct, IPlayable { if (N(playable) != null) N(playable).state = PlayState.Paused; }
    }
}
