/*
 * Manual harness for the shop backend. Start fills DataProxy with fixed scenic-entry data, logs
 * the helper's user token and issues a GET whose body is logged. Each button handler posts a form
 * to one endpoint, choosing the backend operation by the service field. The payment handler parses
 * the reply and shows its pay URL in the result text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using RENVARIX.Data;

public class TestingPay : MonoBehaviour
{
    /// <summary>
    /// Every POST below goes to this one address; only the service field differs between them.
    /// </summary>
    public const string UrlHeader = "https://test1.shopbackend.example/public/";
    public InputField iptUserID;
    public InputField iptPrice;
    public InputField iptProductID;
    public InputField iptProductName;
    public Button btPay;
    public Text txtResult;

    // Start is called before the first frame update
    private void Start()
    {
        // The scenic-entry data is stored before any request is made, with a fixed scenic ID, user
        // ID, login state and token.
        Singleton<DataProxy>.Instance.enterScenicPara = new EnterScenicPara 
        { ScenicID = 1, UID = "dd", LoginState = true , Token = "YOUR_USER_TOKEN" };
        Debug.Log(WebRequestHelper.userToken);
        // The callback runs when the helper delivers the response and logs the raw body text.
        WebRequestHelper.Get("https://api.shopbackend.example/pay?goods_id=100&area_id=1&YGJ_SetVideoTime=1", (response) =>
        {
            Debug.Log("UI:" + response.downloadHandler.text);
        });
    }

    /// <summary>
    /// Posts only the service field, with no user or item parameters.
    /// </summary>
    public void OnUserBuyVoiceID()
    {
        var url = UrlHeader;
        var dict = new Dictionary<string, string>();
        dict.Add("service", "App.Client_User.BuyVoiceiInfoByid");
        WebRequestHelper.Post(url, dict, (response) =>
        {
            Debug.Log("UI:" + response.downloadHandler.text);
        });
    }

    /// <summary>
    /// Sends fixed form values. The input fields declared above are not read, so every press
    /// submits the same order.
    /// </summary>
    public void OnBtPay()
    {
        var url = UrlHeader;
        var dict = new Dictionary<string, string>();
        dict.Add("service", "App.Client_User.WapPayment");
        dict.Add("token", "YOUR_PAYMENT_TOKEN");
        dict.Add("goods_id", "1");
        dict.Add("totalPrice", "1");
        dict.Add("goodsName", "不错");
        dict.Add("uid", "1");
        dict.Add("type", "2");
        WebRequestHelper.Post(url, dict, (response) =>
        {
            // Assumes the reply parses as ResponsePayData with a data object holding pay_url; the
            // raw body is logged after the text field is set.
            var data = JsonConvert.DeserializeObject<ResponsePayData>(response.downloadHandler.text);
            txtResult.text = data.data.pay_url;
            Debug.Log("UI:" + response.downloadHandler.text);
        });
    }

    /// <summary>
    /// Posts exactly the same form as OnUserBuyVoiceID, so both produce the same request.
    /// </summary>
    public void OnBtQueryOrder()
    {
        var url = UrlHeader;
        var dict = new Dictionary<string, string>();
        dict.Add("service", "App.Client_User.BuyVoiceiInfoByid");
        WebRequestHelper.Post(url, dict, (response) =>
        {
            Debug.Log("UI:" + response.downloadHandler.text);
        });
    }
}
