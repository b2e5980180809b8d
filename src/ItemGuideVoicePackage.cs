/*
 * Drives one row in a list of guide-voice packages. Init fills the row's texts, checks through the
 * shared GuideVoiceHandler module whether the package is bought or free, and sets the play toggle.
 * ClickItem either runs the play/pause logic or opens the payment panel for an unbought package.
 * Playback state lives in the handler: the row reacts to its OnCurrentVoiceChanged event and to
 * the AllPanel_HidePriceInfo message, and OnDestroy removes both subscriptions. Picking a row that
 * is not yet selected switches the handler to that package, plays its voice and notifies the panel
 * through MsgCenter.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Data;
using RENVARIX.Module;
using RENVARIX.Module.Business;
using RENVARIX.UI;
using RENVARIX.UI.Panel;
using RENVARIX.Core;

public class ItemGuideVoicePackage : MonoBehaviour
{
    public Text txtNo;
    public Text txtPackageName;
    public Text txtPointName;
    public Text txtCount;
    public Text txtPrice;
    /// <summary>
    /// Starts as true, so until the CheckBought callback answers, ClickItem treats the package as
    /// bought.
    /// </summary>
    private bool hasBought = true;

    public VoicePackageInfo voicePackageData;
    public ItemVoiceData currentVoice;

    public ToggleM tgPlay;
    public ToggleM tgPackageItem;
    private GuideVoiceHandler handler;
    private bool playing;

    private void Awake()
    {
        // Every row uses this one handler, which holds the current package, the current voice and
        // the play/pause state.
        handler = Singleton<ModuleMgr>.Instance.GetModule("GuideVoiceHandler") as GuideVoiceHandler;
        handler.OnCurrentVoiceChanged += CurrentVoiceChangeTo;
        // A payment that succeeded asks the row to check again whether its package is bought.
        MsgCenter.RegisterMsg(this, "AllPanel_HidePriceInfo", CheckBought);
        // When the package toggle turns off, for example because another toggle in the same
        // ToggleGroup turned on, the play toggle also turns off.
        tgPackageItem.onValueChanged.AddListener((b) => {
            if (!b)
            {
                tgPlay.isOn = false;
            }
        });
    }

    void OnDestroy()
    {
        handler.OnCurrentVoiceChanged -= CurrentVoiceChangeTo;
        MsgCenter.UnRegisterMsg(this, "AllPanel_HidePriceInfo", CheckBought);
    }

    /// <summary>
    /// Runs on every row whenever the handler's voice changes. Each row copies the new voice name,
    /// but only the row whose package equals the handler's current package switches its play toggle
    /// on.
    /// </summary>
    private void CurrentVoiceChangeTo(ItemVoiceData voice)
    {
        txtPointName.text = voice.comm_desp;
        Debug.Log(voice.comm_desp);
        if (handler.CurrentPackage != null && handler.CurrentPackage.Equals(voicePackageData))
        {
            Debug.Log( handler.CurrentPackage.desp);
            tgPlay.isOn = true;
        }
    }
    public void Init(VoicePackageInfo packageData, bool playing)
    {
        this.playing = playing;
        // Package toggles are grouped under the parent and play toggles under the grandparent, so
        // turning one on turns off the others in the same group.
        tgPackageItem.group = transform.parent.GetComponent<ToggleGroup>();
        tgPlay.group = transform.parent.parent.GetComponent<ToggleGroup>();
        voicePackageData = packageData;
        // The row number comes from the sibling index, so the third child shows "3、".
        txtNo.text = (transform.GetSiblingIndex() + 1).ToString()+"、";
        txtPackageName.text = packageData.desp;
        txtCount.text = packageData.amount + "个景点";

        // The check is asynchronous, so the price text and tgPlay.enabled change only when the
        // coroutine calls back.
        CheckBought(null);

        if (playing)
        {
            SetTgPlayState();
        }
        else
        {
            SetTgPauseState();
        }
    }

    /// <summary>
    /// The object argument is ignored. It lets this method be registered as a MsgCenter handler,
    /// and Init calls it with null.
    /// </summary>
    void CheckBought(object o)
    {
        CoroutineMgr.Start(handler.CheckHasBoughtOrFree(voicePackageData.id, PayItemType.Voice, (res) =>
        {
            if (res)
            {
                txtPrice.gameObject.SetActive(false);
                hasBought = true;
                tgPlay.enabled = true;
            }
            else
            {
                // Unity's overloaded == also treats a destroyed Text as null, so a row torn down
                // before the reply stops here and keeps its previous hasBought.
                if (txtPrice==null)
                {
                    return;
                }
                txtPrice.gameObject.SetActive(true);
                // Two decimals, so a price of 12.5 shows as "￥12.50".
                txtPrice.text = "￥" + voicePackageData.price.ToString("f2");
                hasBought = false;
                // With hasBought false, ClickItem opens the payment panel instead of playing.
                tgPlay.enabled = false;
            }
        }));
    }

    /// <summary>
    /// Changes only the UI: both toggles go on and the point name is taken from the handler's
    /// current voice. It does not start any audio.
    /// </summary>
    public void SetTgPlayState()
    {
        Debug.Log("PlayPackageVoice");
        if (tgPlay.isOn == false)
        {
            tgPlay.isOn = true;
        }
        if (tgPackageItem.isOn == false)
        {
            tgPackageItem.isOn = true;
        }
        txtPointName.text = handler.CurrentVoice.comm_desp;

        //显示语音详情界面的“语音列表”按钮
        GlobalEvent.Invoke("OnGuideVoicePlay");
    }

    /// <summary>
    /// Only the toggle changes; the handler's audio is left as it is.
    /// </summary>
    public void SetTgPauseState()
    {
        tgPlay.isOn = false;
    }
    /// <summary>
    /// If this row is already the selected package, tgPlay decides between playing, resuming and
    /// pausing. Otherwise the handler switches to a voice of this package and starts playing.
    /// </summary>
    public void OnTgPlayValueChange()
    {
        if (tgPackageItem.isOn)
        {
            if (tgPlay.isOn)
            {
                Debug.Log("已经选中包条目:现在播放");
                SetTgPlayState();
                
                // A paused voice resumes where it stopped; only a voice not started plays from
                // the beginning.
                if (!handler.voiceIsPlaying && !handler.voicePaused)
                {
                    handler.PlayVoice(handler.CurrentVoice);
                }
                else
                {
                    handler.ResumeVoice();
                }
            }
            else
            {
                Debug.Log("已经选中包条目:现在暂停");
                handler.PauseVoice();
            }
        }
        else
        {
            // The current voice name, or an empty string when there is none, is used to pick the
            // matching voice from this package.
            string name = string.Empty;
            if (handler.CurrentVoice != null)
            {
                name = handler.CurrentVoice.name;
            }

            //改变语音列表的播放选项
            handler.CurrentVoice = handler.GetVoiceByNameFromPackage(name, voicePackageData);
            //先切换礼包item状态,cv包括了播放状态
            SetTgPlayState();
            //通知gv列表更改播放项点击事件
            MsgCenter.Call(this, "UIGuideVoicePanel_SetCurrentPackageItem", this);
            // Audio starts only after the row and the voice list have been switched to this
            // package.
            handler.PlayVoice(handler.CurrentVoice);
            //通知语音详情界面刷新
            MsgCenter.Call(this, "UIGuideVoicePanel_ShowVoiceList", null);
        }
    }

    public void ClickItem()
    {
        if (hasBought)
        {
            OnTgPlayValueChange();
            
        }
        else
        {
            Debug.Log("没有购买");
            // Opens UIEventItemPay on Layer5 and passes 2 and this package's data as the panel's
            // arguments.
            Singleton<UIMgr>.Instance.Open("UIEventItemPay", new object[] { 2, voicePackageData }, UILayer.Layer5);
        }
    }

    
}
