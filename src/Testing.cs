/*
 * Keyboard shortcut for the road-end panel. Pressing L sends the same open message that Test's
 * button sends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using RENVARIX.Module.Business;
using RENVARIX.UI;
using RENVARIX.Module;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Testing : MonoBehaviour
{
    private GuideVoiceHandler handler;
    /// <summary>
    /// Waits one frame and then ends, with no other effect.
    /// </summary>
    private IEnumerator Start()
    {
        yield return 0;
    }
    private void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding L sends the message
        // once.
        if (Input.GetKeyDown(KeyCode.L))
        {
            MsgCenter.Call(this, "RoadEndHandle_OpenRoadEndPanel");
        }
    }
}
