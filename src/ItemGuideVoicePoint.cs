/*
 * Represents one selectable sight in a guide-voice list centred by a UICenterOnChildS scroller.
 * Init binds the item to the scroller and to a voice, and adds its toggle to the scroller's
 * ToggleGroup. When the toggle turns on, by a tap or by Select, the scroller centres on this item
 * and the voice is sent to GuideVoiceHandler through MsgCenter.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Module.Business;

public class ItemGuideVoicePoint : MonoBehaviour,ISelectItemGuideVoicePoint
{
    public ToggleM tgName;
    /// <summary>
    /// Mirrors the last toggle state that was handled, so OnTgValueChange acts only on a real
    /// change; a repeated call with the same isOn does nothing.
    /// </summary>
    private bool selfTgValue = false;
    public Text txtNameNormal;//常态下的景点名字
    public Text txtNameSelected;//选中时的景点名字
    private ItemVoiceData voiceData;

    private UICenterOnChildS ucocs;

    public void Init(UICenterOnChildS ucocs, ItemVoiceData voiceData)
    {
        this.ucocs = ucocs;
        this.voiceData = voiceData;
        tgName.group = ucocs.GetComponent<ToggleGroup>();
        txtNameNormal.text = voiceData.comm_desp;
        txtNameSelected.text = voiceData.comm_desp;
    }

    public void Select()
    {
        tgName.isOn = true;
        OnTgValueChange();
    }

    public void OnTgValueChange()
    {
        if (selfTgValue!=tgName.isOn)
        {
            selfTgValue = tgName.isOn;
            // Turned off because another sight was selected: that sight scrolls and plays.
            if (!selfTgValue) return;
            // The page index is the sibling index, so the order of children must match the
            // scroller's pages.
            int i = transform.GetSiblingIndex();
            ucocs.canMove = true;
            ucocs.SetCurrentPageIndex(i);
            //发送当前播放的语音信息
            MsgCenter.Call(this, "GuideVoiceHandler_PlaySelectPackage", voiceData);

            //显示语音详情界面的“语音列表”按钮
            GlobalEvent.Invoke("OnGuideVoicePlay");
        }
    }
}
