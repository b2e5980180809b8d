/*
 * Defines a Timeline clip asset and a behaviour that only writes log lines. CreatePlayable wraps
 * the template in a ScriptPlayable and fills the behaviour's ttt field by resolving expTrans
 * through the graph's exposed-reference resolver. The behaviour logs when the graph starts or
 * stops and when the clip plays, pauses or is delayed, and it also logs the resolved Transform
 * when play begins.
 */
using System;
using UnityEngine.Playables;
using UnityEngine;
using UnityEngine.Timeline;


[Serializable]
public class MMPlayableAsset : PlayableAsset
{
    public Transform trans;
    public ExposedReference<Transform> expTrans;
    public MMPlayableBehaviour template = new MMPlayableBehaviour ();

    public string nice = "333";

  	public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<MMPlayableBehaviour>.Create(graph, template);
        // GetBehaviour returns the copy made for this playable, so setting ttt here leaves the
        // template unchanged.
        MMPlayableBehaviour clone = playable.GetBehaviour ();
        clone.ttt= expTrans.Resolve(graph.GetResolver());
        return playable;
    }
}

[Serializable]
public class MMPlayableBehaviour : PlayableBehaviour
{
    public Transform ttt;
    public Color color = Color.white;
    public float intensity = 1;
    public float bounceIntensity = 1;
    public float range = 10;
    public string nice = "3333";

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
        Debug.Log(ttt);
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        Debug.Log("UI:OnBehaviourPause");
    }

    public override void OnBehaviourDelay(Playable playable, FrameData info)
    {
        Debug.Log("UI:OnBehaviourDelay");
    }
}
