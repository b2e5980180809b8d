/*
 * On start, loads a timeline from an asset bundle file onto tlGo and binds its two animation
 * tracks to the scene objects named TLCam and TLChar.
 */
using UnityEngine;

using UnityEngine.Playables;

public class TestTimelineABDataLoad : MonoBehaviour {

    public GameObject tlGo;

	// Use this for initialization
	void Start () {
        TimelineHelper.AddTimelineBundle(tlGo,"CNJSHZ002", @"E:\[Mine]\RENVARIX201704\AssetBundles\cnjshz.and", p =>
        {
            p.SetBinding("Animation Track", GameObject.Find("TLCam"));
            p.SetBinding("Animation Track1", GameObject.Find("TLChar"));
        }, true);
	}
}
