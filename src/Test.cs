/*
 * Wires two buttons to messages for a road-end module. Start initialises the UI manager and
 * creates the module by name. After that, the click handlers send named messages through
 * MsgCenter.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using RENVARIX.Module.Business;
using RENVARIX.UI;
using RENVARIX.Module;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Test : MonoBehaviour
{
    public Button OpenPanelBtn;
    public Button RoadEndBtn;

    /// <summary>
    /// Starts at 89, so successive RoadEndBtn clicks send the values 90 through 102, which is 13
    /// messages. Every click after that only logs.
    /// </summary>
    public int n=89;
    private void Start()
    {
        Singleton<UIMgr>.Instance.Init();
        Singleton<ModuleMgr>.Instance.CreateModule("RoadEndHandler");
    }

    public void OpenPanelBtnClick()
    {
        MsgCenter.Call(this, "RoadEndHandle_OpenRoadEndPanel");
    }

    public void RoadEndBtnClick()
    {
        // The value is increased before it is sent. When n is 101, the click sends 102, and the
        // next click falls through to the log branch.
        if (n<102)
        {
            n++;
            MsgCenter.Call(this, "RoadEndHandle_AddYetScenicPoints",n);
        }
        else
        {
            Debug.Log("景点全部游览完毕");
        }
    }
}
