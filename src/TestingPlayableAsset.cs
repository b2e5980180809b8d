/*
 * Defines a Timeline clip asset and its runtime behaviour for adding and removing scene objects.
 * When a graph is built, the asset copies its inspector fields into a new behaviour and wraps it
 * in a ScriptPlayable. When the clip starts playing, the behaviour destroys its assigned object.
 * It then either spawns a single prefab instance named "new go" or destroys that instance,
 * depending on opType. Every callback logs the clip name and message.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TestingPlayableAsset : PlayableAsset
{
    public GameObject removeObj;
    public GameObject prefab;
    public OpType opType;
    public string Name;
    public string Msg;

    /// <summary>
    /// Values are copied when the playable is created. Later edits to the asset's fields therefore
    /// reach only playables created afterwards.
    /// </summary>
    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        Debug.Log("UI:TestingPlayableAsset.CreatePlayable");
        var behaviour = new TestingPlayableBehaviour();
        behaviour.removeObj = removeObj;
        behaviour.prefab = prefab;
        behaviour.opType = opType;
        behaviour.Name = Name;
        behaviour.Msg = this.Msg;
        return ScriptPlayable<TestingPlayableBehaviour>.Create(graph, behaviour);
    }
}

/// <summary>
/// Runtime half of the clip. Each instance holds its own copy of the asset's fields.
/// </summary>
public class TestingPlayableBehaviour : PlayableBehaviour
{
    public GameObject removeObj;
    public GameObject prefab;
    public OpType opType;
    public string Name;
    public string Msg;

    public override void OnGraphStart(Playable playable)
    {
        Debug.Log(string.Format("{0}.OnGraphStart Msg:{1}", Name, Msg));
    }

    public override void OnGraphStop(Playable playable)
    {
        Debug.Log(string.Format("{0}.OnGraphStop Msg:{1}", Name, Msg));
    }

    /// <summary>
    /// Runs each time playback enters the clip, including each pass when the director loops.
    /// </summary>
    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        Debug.Log(string.Format("{0}.OnBehaviourPlay Msg:{1}, info:{2}", Name, Msg, str(info)));

        // The field is cleared after destroying, so later plays of this behaviour skip the
        // destroy.
        if (removeObj != null)
        {
            UnityEngine.Object.Destroy(removeObj);
            removeObj = null;
        }

        // Any opType other than Add takes the removal branch.
        if (opType == OpType.Add)
        {
            if (prefab != null)
            {
                // The object is looked up by name first, so repeated plays reuse the existing "new
                // go" rather than stacking copies.
                var tarObj = GameObject.Find("new go");
                if (tarObj == null)
                {
                    tarObj = UnityEngine.Object.Instantiate(prefab);
                    tarObj.name = "new go";
                    tarObj.transform.position = new Vector3(0, -2, 0);
                    // A uniform scale factor between 1 and 3 keeps the spawned object's
                    // proportions.
                    var s = UnityEngine.Random.Range(1.0f, 3.0f);
                    tarObj.transform.localScale = new Vector3(s, s, s);
                }
            }
        }
        else
        {
            // Removes whichever object currently carries the name "new go", including one spawned
            // by a different clip.
            var tarObj = GameObject.Find("new go");
            if (tarObj != null)
            {
                UnityEngine.Object.Destroy(tarObj);
            }
        }
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        Debug.Log(string.Format("{0}.OnBehaviourPause Msg:{1}", Name, Msg));
    }

    /// <summary>
    /// Called on every evaluated frame, so this log repeats continuously during playback.
    /// </summary>
    public override void PrepareFrame(Playable playable, FrameData info)
    {
        Debug.Log(string.Format("{0}.PrepareFrame Msg:{1}", Name, Msg));
    }

    /// <summary>
    /// Builds a single comma-separated line of every FrameData property for the play log.
    /// </summary>
    private string str(FrameData info)
    {
        return string.Join(", ", new string[]
        {
            string.Format("frameId:{0}", info.frameId),
            string.Format("deltaTime:{0}", info.deltaTime),
            string.Format("weight:{0}", info.weight),
            string.Format("effectiveWeight:{0}", info.effectiveWeight),
            string.Format("effectiveParentDelay:{0}", info.effectiveParentDelay),
            string.Format("effectiveParentSpeed:{0}", info.effectiveParentSpeed),
            string.Format("effectiveSpeed:{0}", info.effectiveSpeed),
            string.Format("evaluationType:{0}", info.evaluationType),
            string.Format("seekOccurred:{0}", info.seekOccurred),
            string.Format("timeLooped:{0}", info.timeLooped),
            string.Format("timeHeld:{0}", info.timeHeld)
        });
    }
}
