using UnityEngine;
using UnityEngine.UI;

public class SwitchTipBarVisible : MonoBehaviour
{
    public Text txtTip;

    //参数:是否是全屏
    public void SwitchTipBar(bool isFullScreen)
    {
        // isFullScreen true means full screen, which hides the tip text.
        txtTip.enabled = !isFullScreen;
    }
}
