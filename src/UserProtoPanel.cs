/*
 * Shows a consent screen until the user accepts it, keeping the choice in PlayerPrefs under
 * "UserAccept" so later loads skip it. Panel 0 is the start page; btShow swaps in one document
 * panel and a back button, and btBack restores the start page.
 */
using UnityEngine;
using UnityEngine.UI;
public class UserProtoPanel : MonoBehaviour
{
    public GameObject[] panels;
    public Text txtTitle;
    //显示回退按钮
    public GameObject BackButton;
    private void Awake()
    {
        // The default of 0 covers a value never saved, so the first child is enabled until
        // acceptance is stored.
        if (PlayerPrefs.GetInt("UserAccept", 0) == 0)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    //回退至初始页面
    public void btBack()
    {
        // Starts at 1 because panel 0 is re-enabled below.
        for (int i = 1; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
        panels[0].SetActive(true);
        txtTitle.text = "温馨提示";
        BackButton.SetActive(false);
    }

    //当前点击的是用户服务协议还是隐私政策
    public void btShow(int index)
    {
        panels[0].SetActive(false);
        panels[index].SetActive(true);
        // Index 1 gets the service-agreement title; every other index gets the privacy-policy
        // title.
        txtTitle.text = index == 1 ? "心天游用户服务协议" : "心天游隐私政策";

        BackButton.SetActive(true);
    }

    //用户点击同意
    public void btAcceptClick()
    {
        Debug.Log("ok");
        // Saved before Destroy, so Awake on later loads finds 1.
        PlayerPrefs.SetInt("UserAccept", 1);
        //返回上一页（删除自己）
        Destroy(gameObject);
    }

    //退出APP
    public void btQuitAppClick()
    {
        Debug.Log("quit");
        UnityAndroidUtil.CallAndroid<string>("returnAndroidNormal", "QuitApplication");
    }
}
