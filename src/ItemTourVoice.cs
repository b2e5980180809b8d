/*
 * Shows one entry in a voice list: package title, description, price and bought state, plus a
 * playing, paused or stopped look. Init fills the texts, gives the entry the playing or paused
 * look when its package matches the current voice, and wires the item's Button. A click sends this
 * entry to UIVoiceListPanel_PlaySelectVoice through MsgCenter.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Data;

public class ItemTourVoice : MonoBehaviour
{
    public Text txtTitle;
    public Text txtDescrition;
    public Text txtPrice;
    public Text txtBoughtState;
    public Text txtPlayState;

    public GameObject iconBellOn;
    public GameObject iconPlay;
    public GameObject iconPause;

    public GameObject txtMask;
    public GameObject iconMask;

    public const string TXTBought = "已购买";
    public const string TXTPlay = "正在播放";
    public const string TXTPause = "已暂停";
    public const string TXTPay = "购买";
    public const string TXTFree = "免费";

    public ItemVoiceInfo data;

    private Button btAction;
    void OnActionClick()
    {
        //播放语音,如果未购买,购买语音包.如果已暂停,恢复播放
        MsgCenter.Call(this, "UIVoiceListPanel_PlaySelectVoice", this);
    }

    public void Init(ItemVoiceInfo currentVoice, ItemVoiceInfo data, bool playing)
    {
        this.data = data;
        txtTitle.text = data.packageDesp;
        txtDescrition.text = data.voiceDesp;
        // Any price under 0.01 shows as free; 3.5 shows as "3.50".
        txtPrice.text = data.price < 0.01f ? TXTFree : data.price.ToString("f2");
        txtBoughtState.text = data.hasBought ? TXTBought : TXTPay;
        // Matching is by package ID, not by voice, so every entry whose packageID matches the
        // current voice's package gets the playing or paused look.
        if (currentVoice!=null&&currentVoice.packageID.Equals(data.packageID))
        {
            if (playing)
            {
                Debug.Log("UpdateToPlayState");
                UpdateToPlayState();
            }else
            {
                Debug.Log("UpdateToPauseState");
                UpdateToPauseState();
            }
        }

        // The Button is looked up on this same GameObject, so the entry must carry one.
        btAction = GetComponent<Button>();
        btAction.onClick.AddListener(OnActionClick);
    }

    public void UpdateToPlayState()
    {
        txtMask.gameObject.SetActive(true);
        txtPlayState.text = TXTPlay;
        iconMask.gameObject.SetActive(true);
        iconPause.SetActive(true);
        iconPlay.SetActive(false);
        iconBellOn.SetActive(true);
        

    }

    public void UpdateToPauseState()
    {
        txtMask.gameObject.SetActive(true);
        txtPlayState.text = TXTPause;
        iconMask.gameObject.SetActive(true);
        iconPause.SetActive(false);
        iconPlay.SetActive(true);
        iconBellOn.SetActive(false);
    }

    /// <summary>
    /// Stop hides the masks and the bell but leaves txtPlayState and the play/pause icons as they
    /// were.
    /// </summary>
    public void UpdateToStopState()
    {
        txtMask.gameObject.SetActive(false);
        iconMask.gameObject.SetActive(false);
        iconBellOn.SetActive(false);
    }
}
