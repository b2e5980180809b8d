/*
 * Wraps one PlayableDirector and the asset it plays. Init must be called first, since every other
 * member reads Director and its playableAsset. Bindings are found by the output's stream name and
 * clips by track name and clip display name. Play, Pause and Resume go straight to the director,
 * and Dispose stops it and detaches the asset.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// 一个 timeline 的代理: a PlayableDirector with its asset; bindings by output track name.
/// </summary>
public class TimelineProxy
{
    public string Name { get; private set; }
    public PlayableDirector Director { get; private set; }
    public bool SyncAnimator { get; private set; }

    public void Init(string name, PlayableDirector director, PlayableAsset asset, bool syncAnimator)
    {
        Name = name;
        Director = director;
        SyncAnimator = syncAnimator;
        director.playableAsset = asset;
    }

    /// <summary>
    /// Binds the output track of that name on the director; an unknown name binds nothing.
    /// </summary>
    public void SetBinding(string track, GameObject o)
    {
        // Every output whose stream name matches is bound, so outputs sharing one name all get the
        // same object.
        foreach (var binding in Director.playableAsset.outputs)
        {
            if (binding.streamName == track)
                Director.SetGenericBinding(binding.sourceObject, o);
        }
    }

    public Object GetBinding(string track)
    {
        // PlayableBinding is a struct, so an unknown name gives a default binding with a null
        // sourceObject, and the method returns null.
        var binding = Director.playableAsset.outputs.FirstOrDefault(b => b.streamName == track);
        return binding.sourceObject == null ? null : Director.GetGenericBinding(binding.sourceObject);
    }

    public T GetClip<T>(string track, string clip) where T : PlayableAsset
    {
        // The asset must be a TimelineAsset; an unknown track or clip gives null through the ?.
        // chain, and so does a clip asset that is not a T, through the as cast.
        var timeline = Director.playableAsset as TimelineAsset;
        var trackAsset = timeline.GetOutputTracks().FirstOrDefault(t => t.name == track);
        var timelineClip = trackAsset?.GetClips().FirstOrDefault(c => c.displayName == clip);
        return timelineClip?.asset as T;
    }

    public void Play()
    {
        Director.Play();
    }

    public void Pause()
    {
        Director.Pause();
    }

    public void Resume()
    {
        Director.Resume();
    }

    public void Dispose()
    {
        Director.Stop();
        Director.playableAsset = null;
    }
}
