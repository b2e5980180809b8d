/*
 * Acts as a thumbnail row in a mixed picture/video playlist. InitItem loads the item's image into
 * a RawImage. Turning the row's toggle on stops the linked UIMaxMixedPlayer, points it at
 * realIndexInEventDataList with ReOpen set, and lets CheckPlayType show that entry.
 */
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Data.Timeline;
using Object = UnityEngine.Object;

public class PlayerListItem : MonoBehaviour
{
    /// <summary>
    /// Must be this item's position in the player's data list, because it becomes player.Index.
    /// </summary>
    public int realIndexInEventDataList;
    public VPlayerMixData itemData;
    public RawImage imgRaw;
    public Toggle tgSelf;
    public RENVARIX.UI.Panel.UIMaxMixedPlayer player;
    private bool wasOn = false;

    public void InitItem(VPlayerMixData data)
    {
        itemData = data;
        Debug.Log(data.img);
        if (data.type == MixPlayerSupportFileType.Picture)
        {
            WebRequestHelper.GetTexture(data.img, t =>
            {
                imgRaw.texture = t;
            });
        }
        else if (data.type == MixPlayerSupportFileType.Video)
        {
            WebRequestHelper.GetTexture(data.img, t =>
            {
                imgRaw.texture = t;
            });
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        wasOn = tgSelf.isOn;
        tgSelf.onValueChanged.AddListener(OnTgSelfClick);
    }

    private void OnTgSelfClick(bool isOn)
    {
        // Acts only on an off-to-on change; wasOn is updated on every call.
        if ((wasOn != isOn) && isOn)
        {
            player.StopVideo();
            player.ReOpen = true;
            player.Index = realIndexInEventDataList;
            player.CheckPlayType();
        }
        wasOn = isOn;
    }
}
