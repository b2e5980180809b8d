/*
 * Button handler for a tour entry: closes the road-end panel, unlocks the joystick and asks the
 * video selector, by message, to jump to this entry's videoID at videoTime.
 */
using UnityEngine.UI;
using UnityEngine;

public class UnTourItem : MonoBehaviour
{
    public Text sNameTex;//景点名称
    public string sName;//景点名称
    public long sID;

    public long videoID;
    public float videoTime;



    // Use this for initialization
    void Start()
    {

    }

    public void OnTourBtnClick()
    {

        Debug.Log("前往景区:"+ sID +"视频ID:"+ videoID .ToString()+ "视频时间" + videoTime.ToString());
        // Packed as a long then a float, the order the video selector message receives.
        object[] param = { videoID, videoTime };

        Singleton<RENVARIX.UI.UIMgr>.Instance.Close("UIRoadEndPanel", true);
        
         MsgCenter.Call(this, "AutoLockJoystickComponent_UnLock", null);
         MsgCenter.Call(this, "VideoSelector_SelectVideoByVideoIDSeek", param);
    }


   
}
