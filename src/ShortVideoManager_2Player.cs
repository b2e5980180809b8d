/*
 * Plays a list of short videos back to back with two media players. The next clip opens on the
 * idle player while the current one plays, and the visible sphere swaps when the current clip
 * ends. On Start it requests a random list from a web service, using stored coordinates or a
 * default pair. A native message can later replace that list with one chosen video. The class also
 * slides a detail panel, shows a countdown, hands control back to the native side in several ways,
 * and quits when Escape is pressed twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RENVARIX.Data;

public class ShortVideoManager_2Player : MonoBehaviour
{
    public Text nameText;
    public Text desText;

    public Text nameTextD;
    public Text desTextD;

    public MeshRenderer prepareMR;

    public MediaPlayer player;
    public MediaPlayer player1;

    public MeshRenderer sphere;
    public MeshRenderer sphere1;

    public int playerIndex;

    public bool downloaded;
    public Text wait;

    public GameObject Back;
    public GameObject Top;
    public GameObject Buttom;

    public Vector2 upDownScope = new Vector2(330, -400);
    public AnimationCurve curve = new AnimationCurve();
    public RectTransform detailPanel;
    public bool detailPanelMoving;

    public GPS gps;

    public Text play1;
    public Text play2;

    public bool stop;
    public bool open;

    public MediaPlayer p;
    public MediaPlayer p0;
    public ShortData sd;

    /// <summary>
    /// Calls are ignored while a slide is running, and the coroutine checks the flag again itself.
    /// </summary>
    [EasyEditor.Inspector]
    public void DetailPanelUp()
    {
        if (!detailPanelMoving)
            StartCoroutine(DoDetailPanelUp());
    }

    [EasyEditor.Inspector]
    public void DetailPanelDown()
    {
        if (!detailPanelMoving)
            StartCoroutine(DoDetailPanelDown());
    }

    /// <summary>
    /// Moves detailPanel's y from upDownScope.y to upDownScope.x in about 0.5 s, because t grows at
    /// twice deltaTime, with curve shaping the easing. With the default scope it goes from -400 to
    /// 330. The last step can push t past 1, so the final y is the curve's value at that t.
    /// </summary>
    IEnumerator DoDetailPanelUp()
    {
        if (detailPanelMoving)
            yield break;

        detailPanelMoving = true;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime*2;

            detailPanel.anchoredPosition = new Vector2(detailPanel.anchoredPosition.x,
                Mathf.Lerp(upDownScope.y, upDownScope.x, curve.Evaluate(t)));

            yield return 0;
        }

        detailPanelMoving = false;
    }

    /// <summary>
    /// This is the reverse of DoDetailPanelUp and moves from upDownScope.x to upDownScope.y, so
    /// with the default scope it goes from 330 down to -400.
    /// </summary>
    IEnumerator DoDetailPanelDown()
    {
        if (detailPanelMoving)
            yield break;

        detailPanelMoving = true;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime*2;

            detailPanel.anchoredPosition = new Vector2(detailPanel.anchoredPosition.x,
                Mathf.Lerp(upDownScope.x, upDownScope.y, curve.Evaluate(t)));

            yield return 0;
        }

        detailPanelMoving = false;
    }


    /// <summary>
    /// Runs before Start and forces a visible status bar and portrait orientation.
    /// </summary>
    void Awake()
    {
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.Visible;
        Screen.orientation = ScreenOrientation.Portrait;
    }

    void Start()
    {
        // OnDestroy unregisters this same handler.
        MsgCenter.RegisterMsg(this, "ShortVideoMgr_SwitchVideo", SwitchVideo);
        // This is the layout for the random list; SwitchVideo inverts it for a single chosen
        // video.
        Back.SetActive(false);
        Top.SetActive(true);
        Buttom.SetActive(true);

        // The default pair is used when nothing is stored; stored values are joined as longitude
        // then latitude.
        var gpsString = "120.14628,30.242906";
        string latitude = string.Empty;
        string longitude = string.Empty;
        // Only the latitude key is checked; the longitude is read with GetFloat, which returns 0
        // when the key is missing.
        if (PlayerPrefs.HasKey("syvitec.latitude"))
        {
            latitude = PlayerPrefs.GetFloat("syvitec.latitude").ToString();
            longitude = PlayerPrefs.GetFloat("syvitec.longitude").ToString();
            gpsString = longitude + "," + latitude;
        }

        Debug.Log("==gpsString=================================================>" + gpsString);
        // The reply is parsed as ResponseData, and a missing or empty data list leaves playback
        // unstarted.
        WebRequestHelper.Get("https://api.shortvideo.example/short-videos/random?gps=" + gpsString,
            www =>
            {
                Debug.Log(www.downloadHandler.text);
                // A missing or empty data list plays nothing.
                ResponseData rData = JsonConvert.DeserializeObject<ResponseData>(www.downloadHandler.text);
                logoShortVideoInfo = rData.data;
                if (logoShortVideoInfo == null || logoShortVideoInfo.Count == 0)
                    return;
                Debug.Log(logoShortVideoInfo.Count);

                FirstShortVideo(logoShortVideoInfo);
            });
    }

    void OnDestroy()
    {
        MsgCenter.UnRegisterMsg(this, "ShortVideoMgr_SwitchVideo", SwitchVideo);
    }


    /// <summary>
    /// Acts only when the native message's type2 is "Scenic"; its para holds one ShortData as JSON.
    /// A video with the same id as the current one is ignored. Otherwise the title picture loads
    /// and the running playlist is replaced by this one video.
    /// </summary>
    public void SwitchVideo(object o)
    {
        if (Switcher.msgObjectFromNative.type2.Equals("Scenic"))
        {
            Debug.Log("SwitchVideo=====>" + Switcher.msgObjectFromNative.para);
            ShortData shortVideoInfo =
                JsonConvert.DeserializeObject<ShortData>(Switcher.msgObjectFromNative.para);

            // curShortVideoInfo starts as an empty ShortData, so this id compare works even before
            // any video has played.
            if (curShortVideoInfo != null && curShortVideoInfo.id == shortVideoInfo.id)
                return;

            curShortVideoInfo = shortVideoInfo;
            Back.SetActive(true);
            Top.SetActive(false);
            Buttom.SetActive(false);
            StartCoroutine(LoadTitlePicture(curShortVideoInfo.img));

            List<ShortData> target = new List<ShortData>();
            target.Add(curShortVideoInfo);

            // Stopping the named coroutine first keeps only one playback loop running.
            CoroutineMgr.Stop("DoOpenShortVideo");
            CoroutineMgr.Start("DoOpenShortVideo", DoOpenShortVideo(target));
        }
    }

    /// <summary>
    /// o must be a List&lt;ShortData&gt;, because DoOpenShortVideo casts it directly.
    /// </summary>
    public void FirstShortVideo(object o)
    {
        CoroutineMgr.Stop("DoOpenShortVideo");
        CoroutineMgr.Start("DoOpenShortVideo", DoOpenShortVideo(o));
    }

    [EasyEditor.Inspector]
    public void Clear()
    {
        if (PlayerPrefs.HasKey("FirstRun"))
        {
            PlayerPrefs.DeleteKey("FirstRun");
        }
    }

    /// <summary>
    /// Counts down 15 seconds on the first run, marked by the FirstRun key, and 5 seconds after
    /// that. The text shows whole seconds left, so with 5 and t = 1.3 it shows 4. At the end it
    /// calls BackToH5StartPageWithAnim, and Clear deletes the key so the next count is 15 again.
    /// </summary>
    public IEnumerator DoCounting(object o)
    {
        float lastTime = 15;
        if (!PlayerPrefs.HasKey("FirstRun"))
        {
            PlayerPrefs.SetInt("FirstRun", 1);
            lastTime = 15;
        }
        else
        {
            lastTime = 5;
        }

        float t = 0;
        while (t < lastTime)
        {
            t += Time.deltaTime;
            wait.text = ((int) lastTime - Mathf.FloorToInt(t)).ToString();
            yield return 0;
        }

        BackToH5StartPageWithAnim();
    }

    /// <summary>
    /// Alternates between the two players on each call, starting with player while playerIndex is
    /// 0. Any other index returns player and leaves the index as it is.
    /// </summary>
    public MediaPlayer GetPlayer()
    {
        MediaPlayer p = player;
        if (playerIndex == 0)
        {
            p = player;
            playerIndex = 1;
        }
        else if (playerIndex == 1)
        {
            p = player1;
            playerIndex = 0;
        }

        return p;
    }

    /// <summary>
    /// Shows the sphere that belongs to p and hides the other; a player that is neither one changes
    /// nothing.
    /// </summary>
    public void SwitchSphere(MediaPlayer p)
    {
        if (p == player)
        {
            sphere.GetComponent<MeshRenderer>().enabled = true;
            sphere1.GetComponent<MeshRenderer>().enabled = false;
        }
        else if (p == player1)
        {
            sphere.GetComponent<MeshRenderer>().enabled = false;
            sphere1.GetComponent<MeshRenderer>().enabled = true;
        }
    }


    /// <summary>
    /// Runs the double-buffered playback loop. It opens the first URL, then on each pass it plays
    /// that clip, waits until it can play, shows its texts, opens the next URL on the other player,
    /// waits for the current clip to finish, closes it and swaps the spheres. With three videos the
    /// order is 0, 1, 2, 0 and so on; with one video the two players take turns on the same URL.
    /// The loop only ends when stop is set.
    /// </summary>
    public IEnumerator DoOpenShortVideo(object o)
    {
        List<ShortData> datas = (List<ShortData>) o;
        List<string> names = new List<string>();
        List<string> descriptions = new List<string>();
        List<string> picUrls = new List<string>();
        List<string> videoUrls = new List<string>();
        // The lists keep the order of datas so that one index reaches all of them, and sd ends as
        // the last entry.
        for (int i = 0; i < datas.Count; i++)
        {
            sd = datas[i];
            names.Add(sd.name);
            descriptions.Add(sd.description);
            picUrls.Add(sd.img);
            videoUrls.Add(sd.video);
        }

        int index = 0;

        // prepareMR covers the view until the first clip can play and is hidden inside the loop.
        prepareMR.enabled = true;

        p = GetPlayer();
        // Needs at least one entry; the caller passes none when the list is empty.
        open = p.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoUrls[index], false);
        Msg.Log("open = " + open + " index: " + index + " url: " + videoUrls[index]);
        nameText.text = datas[index].name;
        desText.text = UnityExtern.GetMaxLengthString(datas[index].description, 44);
        nameTextD.text = nameText.text;
        desTextD.text = desText.text;

        while (!stop)
        {
            // Play is only requested when the open succeeded; after that the loop waits one frame
            // at a time until the player reports it can play.
            if (open)
                p.Control.Play();
            while (!p.Control.CanPlay())
                yield return 0;

            nameText.text = datas[index].name;
            desText.text = UnityExtern.GetMaxLengthString(datas[index].description, 44);
            nameTextD.text = nameText.text;
            desTextD.text = desText.text;
            prepareMR.enabled = false;

            // Looping is turned off so the clip can reach its end and IsFinished below can become
            // true.
            p.Control.SetLooping(false);
            curShortVideoInfo = datas[index];


            
            int nextIndex = index + 1;
            if (nextIndex >= videoUrls.Count)
                nextIndex = 0;

            // p0 keeps the playing player while p moves to the other one and preloads the next
            // clip.
            p0 = p;
            p = GetPlayer();

            open = p.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoUrls[nextIndex], false);
            Msg.Log("open = " + open + " index1: " + nextIndex + " url: " + videoUrls[nextIndex]);
            
            while (!p0.Control.IsFinished())
                yield return 0;

            // The finished player closes only after the next one is already open, and the sphere
            // swap then shows the next one.
            p0.CloseVideo();

            SwitchSphere(p);

            Msg.Log("IsFinished : " + index);

            // The index wraps the same way as nextIndex, so the next pass plays the clip that was
            // just preloaded.
            index++;
            if (index >= videoUrls.Count)
                index = 0;
        }


        yield return 0;
    }

    /// <summary>
    /// Downloads the image and sets it as the main texture of prepareMR's shared material, so every
    /// renderer that shares that material shows it. On error, downloaded stays false and the
    /// texture does not change.
    /// </summary>
    IEnumerator LoadTitlePicture(string url)
    {
        downloaded = false;
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            yield break;
        }
        else
            downloaded = true;

        prepareMR.sharedMaterial.mainTexture = www.texture;
    }


    public void BackToH5Gallery()
    {
        Debug.Log("BackToH5Gallery");

        Switcher.ReturnToAndroid();
    }

    /// <summary>
    /// Passes the current video's scenic_id to the native side so it opens the matching detail
    /// page.
    /// </summary>
    public void BackToH5Detail()
    {
        Debug.Log("BackToH5Detail" + curShortVideoInfo.scenic_id);

        Switcher.ReturnToAndroid(new MsgBetweenUnityAndNative()
        {
            type1 = "ChangeH5Page",
            type2 = "CallDetail",
            para = curShortVideoInfo.scenic_id.ToString()
        });
    }

    /// <summary>
    /// Asks the native side for login info. An empty string shows a toast and moves to the account
    /// page. Otherwise the scenic id and login fields are packed into an EnterScenic message for
    /// Switcher.ChangeSceneAndAction.
    /// </summary>
    public void BackToUnityVideo()
    {
        Debug.Log("BackToUnityVideo");

        var loginInfo = UnityAndroidUtil.CallAndroid<string>("GetH5LoginInfo", string.Empty);
        // This parse runs before the empty check; Json.NET returns null for an empty string, and
        // h5LoginInfo is only read in the non-empty branch.
        H5LoginInfo h5LoginInfo = JsonConvert.DeserializeObject<H5LoginInfo>(loginInfo);
        if (loginInfo.Equals(string.Empty))
        {
            ToastTip.Show("还没有登录，请先登录:)", 2.5f);

            //转到H5Detail页面的登录界面上;
            Switcher.ReturnToAndroid(new MsgBetweenUnityAndNative()
            {
                type1 = "ChangeH5Page",
                type2 = "Account",
                para = string.Empty
            });
        }
        else
        {
            EnterScenicPara paraObj = new EnterScenicPara()
            {
                ScenicID = curShortVideoInfo.scenic_id,
                UID = h5LoginInfo.UID,
                LoginState = h5LoginInfo.LoginState,
                Token = h5LoginInfo.Token
            };
            string para = JsonConvert.SerializeObject(paraObj);
            MsgBetweenUnityAndNative obj = new MsgBetweenUnityAndNative()
            {
                type1 = "EnterScenic", //这是固定的
                type2 = "GoScenicBeginVideo", //表示去往的页面;
                para = para
            };
            string jsonData = JsonConvert.SerializeObject(obj);
            Debug.Log("===========>>>>>>>>>" + jsonData);
            Switcher.ChangeSceneAndAction(jsonData, true);
        }
    }

    public void BackToH5StartPage()
    {
        Debug.Log("BackToH5StartPage");
    }

    public void BackToH5StartPageWithAnim()
    {
        Debug.Log("BackToH5StartPageWithAnim");
    }

    /// <summary>
    /// SwitchVideo compares this record's id, and the native hand-off methods read its scenic_id.
    /// </summary>
    private ShortData curShortVideoInfo = new ShortData();
    private List<ShortData> logoShortVideoInfo = new List<ShortData>();

    /// <summary>
    /// press and t form the double-press quit: the first Escape shows a toast and resets t to 0,
    /// and a second Escape while t is below doubleTime quits through the native side.
    /// </summary>
    private bool press;
    private float t = 0;
    public float doubleTime = 0.5f;

    /// <summary>
    /// play1 and play2 show whether each player is playing. t advances every frame until it reaches
    /// doubleTime (0.5 s by default), and then press resets, so an Escape after that only shows the
    /// toast again.
    /// </summary>
    void Update()
    {
        play1.text = player.Control.IsPlaying().ToString();
        play2.text = player1.Control.IsPlaying().ToString();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!press)
            {
                t = 0;
                press = true;
                ToastTip.Show("再点击一次返回，退出程序", 2.5f);
            }
            else
            {
                UnityAndroidUtil.CallAndroid<string>("QuitApplication", string.Empty);
                // Pushes t past doubleTime so press resets in this same frame.
                t = doubleTime + 1;
            }
        }

        if (t < doubleTime)
            t = t + Time.deltaTime;
        else
            press = false;
    }
}
