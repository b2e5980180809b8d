/*
 * Declares a plain data class for short video records and a behaviour that holds a web view, a log
 * text, a token and a URL. Only OnCheck does anything: it shows a two-button confirm dialog whose
 * button callbacks are empty.
 */
using UnityEngine;

using RENVARIX.Data;

public class ShortVideoInfo
{
    public long id;
    public string name;
    public string description;
    public string img;
    public string video;
    public string scenic_name;
    public long scenic_id;
    public bool is_boot;
    public bool is_good;

}

public class TestWeb : MonoBehaviour
{
    public UniWebView webView;
    public UnityEngine.UI.Text txtLog;
    private bool isPaying = false;

    const string token= "YOUR_TOKEN";
    private string TestURLN1 = "https://dev.shop.example/user/member/task";
    // Use this for initialization
    void Start()
    {


    }

    public void OnCheck()
    {
        ConfirmDialog.ShowSelect(string.Empty, "nice", "left", "right", () => { }, () => { }, 570, 300);
    }




}
