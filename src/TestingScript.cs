/*
 * Drives a test timeline and swaps its bound character and light at runtime. Awake loads the
 * timeline onto the holder, makes it loop, and binds the CA and LA tracks to scene objects. It
 * also configures the two clip assets on MyPlayableTrack. The public handlers play, pause and
 * resume the timeline, or replace a binding with the other of two prefabs, moving the new object
 * to the old one's transform before destroying the old one. OnDestroy disposes the proxy.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class TestingScript : MonoBehaviour 
{
    public GameObject timelineHolder;
    /// <summary>
    /// Created in Awake, so the public handlers must not run before Awake.
    /// </summary>
    private TimelineProxy tu;
    /// <summary>
    /// Each toggle alternates 0 and 1. The first change loads the multi-cube, since Awake binds the
    /// single-cube character.
    /// </summary>
    private int charType;
    private int lightType;
    public void OnStart()
    {
        tu.Play();
    }

    public void OnPause()
    {
        tu.Pause();
    }

    public void OnResume()
    {
        tu.Resume();
    }

    public void OnChangedChar()
    {
        // Read before the swap so its transform can be copied and the object destroyed afterwards.
        var oldObj = tu.GetBinding("CA") as GameObject;
        var isError = false;
        GameObject newObj = null;
        // Any exception from loading, instantiating or binding is swallowed. The old object is
        // then kept and not destroyed.
        try
        {
            if (charType == 0)
            {
                newObj = Instantiate(Resources.Load<GameObject>("Prefabs/Chars/MultiCube_Char"));
                charType = 1;
            }
            else
            {
                newObj = Instantiate(Resources.Load<GameObject>("Prefabs/Chars/SingleCube_Char"));
                charType = 0;
            }
            tu.SetBinding("CA", newObj);
        }
        catch
        {
            isError = true;
        }

        // If there was no previous binding, the new object keeps its prefab transform.
        if (!isError && oldObj != null)
        {
            CopyTrans(oldObj, newObj);
            Destroy(oldObj);
        }
    }

    public void OnChangedLight()
    {
        // Same swap scheme as the character, alternating red and yellow light prefabs on the LA
        // track.
        var oldObj = tu.GetBinding("LA") as GameObject;
        var isError = false;
        GameObject newObj = null;
        try
        {
            if (lightType == 0)
            {
                newObj = Instantiate(Resources.Load<GameObject>("Prefabs/Lights/NormalSunDirLight_red"));
                lightType = 1;
            }
            else
            {
                newObj = Instantiate(Resources.Load<GameObject>("Prefabs/Lights/NormalSunDirLight_yellow"));
                lightType = 0;
            }
            tu.SetBinding("LA", newObj);
        }
        catch
        {
            isError = true;
        }

        if (!isError && oldObj != null)
        {
            CopyTrans(oldObj, newObj);
            Destroy(oldObj);
        }
    }

    private void Awake()
    {
        // The returned proxy owns the director and is released in OnDestroy.
        tu = TimelineHelper.AddTimeline(timelineHolder, "Timelines/TestingTimeline", true);
        // With Loop, the director restarts at the end, so the clips' play callbacks fire again on
        // every pass.
        tu.Director.extrapolationMode = DirectorWrapMode.Loop;

        // Binds by scene object name. A missing object leaves the track bound to null, and the
        // first swap then skips the transform copy.
        tu.SetBinding("CA", GameObject.Find("SingleCube_Char"));
        tu.SetBinding("LA", GameObject.Find("NormalSunDirLight_yellow"));

        var obj = Resources.Load<GameObject>("Prefabs/Chars/InstaniteGo");
        // Configures the asset before playback. The AddObjScript clip removes RemoveSphere1 and
        // spawns the prefab.
        var clip = tu.GetClip<TestingPlayableAsset>("MyPlayableTrack", "AddObjScript");
        clip.removeObj = GameObject.Find("RemoveSphere1");
        clip.opType = OpType.Add;
        clip.prefab = obj;

        // The RemoveObjScript clip removes RemoveSphere2 and, because it is set to Remove, also
        // destroys the spawned "new go". The prefab assigned here is not used by that branch.
        clip = tu.GetClip<TestingPlayableAsset>("MyPlayableTrack", "RemoveObjScript");
        clip.removeObj = GameObject.Find("RemoveSphere2");
        clip.opType = OpType.Remove;
        clip.prefab = obj;
    }

    private void OnDestroy()
    {
        // Clearing the field after disposing prevents a second dispose if this runs again.
        if (tu != null)
        {
            tu.Dispose();
            tu = null;
        }
        timelineHolder = null;
    }

    /// <summary>
    /// Places dest exactly where src was so the swap is not visible.
    /// </summary>
    private void CopyTrans(GameObject src, GameObject dest)
    {
        // With a parent, dest joins the same parent and local values are copied. Without one,
        // world position and rotation are copied, and localScale equals scale at root.
        if (src.transform.parent != null)
        {
            dest.transform.parent = src.transform.parent;
            dest.transform.localPosition = src.transform.localPosition;
            dest.transform.localScale = src.transform.localScale;
            dest.transform.localRotation = src.transform.localRotation;
        }
        else
        {
            dest.transform.position = src.transform.position;
            dest.transform.localScale = src.transform.localScale;
            dest.transform.rotation = src.transform.rotation;
        }
    }
}
