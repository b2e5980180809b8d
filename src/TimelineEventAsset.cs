/*
 * Defines a Timeline clip asset and its behaviour. CreatePlayable wraps a copy of template in a
 * ScriptPlayable in the graph. The behaviour writes a log line when the graph starts or stops and
 * when the clip plays, pauses or is delayed. Its ProcessFrame, called for each evaluated frame
 * while the clip is active, reads the playable's local time.
 */
using System;
using UnityEngine.Playables;
using UnityEngine;
using UnityEngine.Timeline;

[Serializable]
public class TimelineEventAsset : PlayableAsset
{
    public TimelineEventBehaviour template = new TimelineEventBehaviour();

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<TimelineEventBehaviour>.Create(graph, template);
    }
}

[Serializable]
public class TimelineEventBehaviour : PlayableBehaviour
{
    public override void OnGraphStart(Playable playable)
    {
        Debug.Log("UI:Start");
    }

    public override void OnGraphStop(Playable playable)
    {
        Debug.Log("UI:Stop");
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        Debug.Log("UI:OnBehaviourPlay");
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        Debug.Log("UI:OnBehaviourPause");
    }

    public override void OnBehaviourDelay(Playable playable, FrameData info)
    {
        Debug.Log("UI:OnBehaviourDelay");
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        var curTime = playable.GetTime();
    }
}
