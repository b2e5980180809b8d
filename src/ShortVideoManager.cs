/*
 * Plays short videos one after another on an AVPro MediaPlayer. On the home screen the list comes
 * from a GPS-based random-video request; otherwise it is a single entry passed in from the native
 * side. Both paths restart the one coroutine registered as "DoOpenShortVideo". That coroutine
 * shows each video, sizes the display mesh per entry, fades out a captured frame, and advances
 * when playback finishes. The class also slides a detail panel, handles a double Escape press,
 * sends jump messages to native or H5 pages, and hosts an in-app web view that pauses video and
 * mutes audio while open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.Data;
using RenderHeads.Media.AVProVideo;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine.Networking;

public class ShortVideoManager : MonoBehaviour
{
    //for access short video names;
    private ShortData curShortVideoInfo = new ShortData();
    /// <summary>
    /// Filled from the random-video response and handed to FirstShortVideo as the playlist.
    /// </summary>
    private List<ShortData> logoShortVideoInfo = new List<ShortData>();
    public string curSceneName;
    public Text nameText;
    public Text desText;
    public Text nameTextD;
    public Text desTextD;
    public MeshRenderer prepareMR;
    public MediaPlayer player;
    public int playerIndex;

    public bool downloaded;
    //Time
    public Text wait;
    //Back
    public GameObject Back;
    //Top
    public GameObject Top;
    //Bottom
    public GameObject Buttom;

    //detail panel
    public RectTransform detailPanel;
    /// <summary>
    /// Set while either slide coroutine runs, so a second slide cannot start mid-animation.
    /// </summary>
    public bool detailPanelMoving;
    /// <summary>
    /// x is the panel's anchored y when up and y when down; the upward slide lerps from y to x, the
    /// downward one the reverse.
    /// </summary>
    public Vector2 upDownScope = new Vector2(330f, -400f);//upValue,downValue
    public AnimationCurve curve = new AnimationCurve();

    public GPS gps;
    public RawImage captureImg;
    public Camera mainCamera;

    /// <summary>
    /// Records the target state as soon as a slide starts, not when it ends, so the opposite call
    /// is accepted right after it finishes.
    /// </summary>
    bool isDetailPanelUp;

    public Mesh sphere;
    public Mesh plane;
    public MeshFilter panoSphere;


    /// <summary>
    /// Both guards make the call a no-op while the panel is moving or already up, which keeps
    /// isDetailPanelUp matching the panel.
    /// </summary>
    [EasyEditor.Inspector]
    public void DetailPanelUp()
    {
        if (!detailPanelMoving && !isDetailPanelUp)
        {
            StartCoroutine(DoDetailPanelUp());
            isDetailPanelUp = true;
        }
    }


    [EasyEditor.Inspector]
    public void DetailPanelDown()
    {
        if (!detailPanelMoving && isDetailPanelUp)
        {
            StartCoroutine(DoDetailPanelDown());
            isDetailPanelUp = false;
        }
    }

    IEnumerator DoDetailPanelUp()
    {
        if (detailPanelMoving)
        {
            yield break;
        }
        detailPanelMoving = true;
        float t = 0f;
        while (t < 1f)
        {
            // Doubling deltaTime makes the slide take about half a second; with yield return 0 the
            // position updates once per frame.
            t += (Time.deltaTime*2f);
            detailPanel.anchoredPosition = new Vector2(detailPanel.anchoredPosition.x, Mathf.Lerp(upDownScope.y, upDownScope.x, curve.Evaluate(t)));
            yield return 0;
        }
        detailPanelMoving = false;
    }

    IEnumerator DoDetailPanelDown()
    {
        if (detailPanelMoving)
        {
            yield break;
        }
        detailPanelMoving = true;
        float t = 0f;
        while (t < 1f)
        {
            t += (Time.deltaTime*2f);
            detailPanel.anchoredPosition = new Vector2(detailPanel.anchoredPosition.x, Mathf.Lerp(upDownScope.x, upDownScope.y, curve.Evaluate(t)));
            yield return 0;
        }
        detailPanelMoving = false;
    }

    void Awake()
    {

        AndroidStatusBar.statusBarState = AndroidStatusBar.States.Visible;
        // Locks portrait because the plane sizing in ChangeMeshShape is based on the screen width.
        Screen.orientation = ScreenOrientation.Portrait;
        
    }
    // Use this for initialization
    void Start()
    {
        // Warns the user when on a carrier data network, since streaming video uses a lot of data.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            ToastTip.Show("当前使用流量较大，请注意！", 2.5f);
        }
        // Lets native messages switch the video at runtime; the matching unregister is in
        // OnDestroy.
        MsgCenter.RegisterMsg(this, MsgDefine.ShortVideoMgr_SwitchVideo.ToString(), SwitchVideo);
        Debug.Log("===========================================================>" + Switcher.msgObjectFromNative.type2);
        if (Switcher.msgObjectFromNative.type2.Equals("Home"))
        {
            curSceneName = "Home";
            Back.SetActive(false);
            Top.SetActive(true);
            Buttom.SetActive(true);
            // Fallback used when no location was saved; saved values are joined longitude first,
            // then latitude.
            string gpsString = "120.14628,30.242906";
            string latitude = string.Empty;
            string longitude = string.Empty;
            if (PlayerPrefs.HasKey("syvitec.latitude"))
            {
                latitude = PlayerPrefs.GetFloat("syvitec.latitude").ToString();
                longitude = PlayerPrefs.GetFloat("syvitec.longitude").ToString();
                gpsString = longitude + "," + latitude;
            }
            Debug.Log("==gpsString=================================================>" + gpsString);
            WebRequestHelper.Get("https://api.tourvideo.example/short-videos/random?gps=" + gpsString, (UnityWebRequest www) =>
            {
                Debug.Log(www.downloadHandler.text);
                ResponseData response = JsonConvert.DeserializeObject<ResponseData>(www.downloadHandler.text);
                logoShortVideoInfo = response.data;
                // An empty or missing list leaves nothing playing, because FirstShortVideo indexes
                // the first entry.
                if (logoShortVideoInfo == null || logoShortVideoInfo.Count == 0)
                    return;
                Debug.Log(logoShortVideoInfo.Count);
                FirstShortVideo(logoShortVideoInfo);
            });
        }
        else
        {
            //开始播放视频
            SwitchVideo(null);
        }
        // Starts the Escape double-press timer at zero.
        t = 0f;
    }
    void OnDestroy()
    {
        // Stops the playback loop so it cannot touch this component's player and images after
        // destruction.
        CoroutineMgr.Stop("DoOpenShortVideo");
        MsgCenter.UnRegisterMsg(this, MsgDefine.ShortVideoMgr_SwitchVideo.ToString(), SwitchVideo);
    }

    /// <summary>
    /// Reached directly from Start for non-Home entries and through MsgCenter. It only plays when
    /// type2 is "Scenic", where para holds one ShortData as JSON. It always resets press so a
    /// pending Escape does not count as a second press.
    /// </summary>
    public void SwitchVideo(object o)
    {
        curSceneName = "Scenic";
        // Keeps the raw para for other code even when type2 is not "Scenic".
        Switcher.transValue1 = Switcher.msgObjectFromNative.para;
        if (Switcher.msgObjectFromNative.type2.Equals("Scenic"))
        {
            Debug.Log("SwitchVideo=====>" + Switcher.msgObjectFromNative.para);

            ShortData shortVideoInfo = JsonConvert.DeserializeObject<ShortData>(Switcher.msgObjectFromNative.para);
            curShortVideoInfo = shortVideoInfo;

            Back.SetActive(true);
            Top.SetActive(false);
            Buttom.SetActive(false);
            // Reports the watched video's id to the user task module before playback starts.
            MsgCenter.Call(this, MsgDefine.UserTaskModule_TaskWatchVideo.ToString(), shortVideoInfo.id);
            List<ShortData> target = new List<ShortData>();
            target.Add(curShortVideoInfo);
            // Stopping by name before starting keeps a single playback loop alive.
            CoroutineMgr.Stop("DoOpenShortVideo");
            CoroutineMgr.Start("DoOpenShortVideo", DoOpenShortVideo(target));
            
        }
        press = false;
    }

    /// <summary>
    /// Expects a List&lt;ShortData&gt;, because DoOpenShortVideo casts its argument to that type.
    /// </summary>
    public void FirstShortVideo(object o)
    {
        CoroutineMgr.Stop("DoOpenShortVideo");
        CoroutineMgr.Start("DoOpenShortVideo", DoOpenShortVideo(o));
    }

    [EasyEditor.Inspector]
    public void Clear()
    {
        // Removing the key makes the next DoCounting run use the longer first-run countdown.
        if (PlayerPrefs.HasKey("FirstRun"))
            PlayerPrefs.DeleteKey("FirstRun");
    }

    /// <summary>
    /// Counts down 15 seconds on the very first run and 5 seconds afterwards, showing whole seconds
    /// left. For example, with lastTime 5 and t 2.3 it shows 5 − 2 = 3. The end calls
    /// BackToH5StartPageWithAnim, which only logs.
    /// </summary>
    public IEnumerator DoCounting(object o)
    {
        float lastTime = 15f;
        if (!PlayerPrefs.HasKey("FirstRun"))
        {
            PlayerPrefs.SetInt("FirstRun", 1);
            lastTime = 15f;
        }
        else
        {
            lastTime = 5f;
        }
        float t = 0f;
        while (t < lastTime)
        {
            t += Time.deltaTime;
            wait.text = ((int)lastTime - Mathf.FloorToInt(t)).ToString();
            yield return 0;
        }

        BackToH5StartPageWithAnim();
    }

    public bool stop;
    public bool open;

    public ShortData sd;

    /// <summary>
    /// Requires a non-empty list, since the first URL is opened at index 0. The loop repeats per
    /// video until stop is set, and stop is only checked once per video. A one-entry list replays
    /// the same video.
    /// </summary>
    public IEnumerator DoOpenShortVideo(object o)
    {
        List<ShortData> datas = (List<ShortData>)o;
        List<string> names = new List<string>();
        List<string> descriptions = new List<string>();
        List<string> picUrls = new List<string>();
        List<string> videoUrls = new List<string>();
        for (int i = 0; i < datas.Count; i++)
        {
            sd = datas[i];
            names.Add(sd.name);
            descriptions.Add(sd.description);
            picUrls.Add(sd.img);
            videoUrls.Add(sd.video);
        }

        int index = 0;
        // Opens the first video with autoplay; later ones are opened at the bottom of the loop
        // after closing the previous one.
        open = player.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoUrls[index], true);
        nameText.text = datas[index].name;
        desText.text = UnityExtern.GetMaxLengthString(datas[index].description, 44);
        nameTextD.text = nameText.text;
        desTextD.text = desText.text;
        curShortVideoInfo = datas[index];
        while (!stop)
        {
            // Width stays 0 until the player has metadata, so mesh sizing waits for it.
            while (player.Info.GetVideoWidth() == 0)
            {
                yield return 0;
            }
            //change the mesh shape Sphere/Plane
            ChangeMeshShape(player.Info.GetVideoWidth(), player.Info.GetVideoHeight(), datas[index].type);

            while (!player.Control.IsPlaying())
            {
                yield return 0;
            }
            // Fades the captured cover image over 0.5 seconds, since t grows by deltaTime / 0.5;
            // at 60 fps that is about 30 frames.
            float t = 0f;
            while (t < 1f)
            {
                t += (Time.deltaTime / 0.5f);
                captureImg.color = new Color(1f, 1f, 1f, 1f - t);
                yield return 0;
            }
            captureImg.enabled = false;
            // Texts are refreshed after the fade so they match the video now visible.
            nameText.text = datas[index].name;
            desText.text = UnityExtern.GetMaxLengthString(datas[index].description, 44);
            nameTextD.text = nameText.text;
            desTextD.text = desText.text;
            curShortVideoInfo = datas[index];

            // The index moves to the next entry before this video ends, so the close-and-open
            // below uses it. With 3 entries the order is 0, 1, 2, 0.
            index++;
            if (index >= videoUrls.Count)
            {
                index = 0;
            }

            while (!player.Control.IsFinished())
            {
                yield return 0;
            }
            Msg.Log("IsFinished : " + index);

            player.Pause();

            // Freezes the current frame into the cover image at full opacity to hide the gap while
            // the next video loads.
            captureImg.texture = TakeScreenShot.CaptureCamera1(mainCamera, new Rect(0, 0, Screen.width, Screen.height));
            captureImg.color = new Color(1f, 1f, 1f, 1f);
            captureImg.enabled = true;

            mainCamera.enabled = true;

            // Closing first frees the old media before the next URL is opened on the same player.
            player.CloseVideo();
            open = player.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, videoUrls[index], true);
        }

        yield return 0;
    }

    /// <summary>
    /// Type 1 uses the sphere with x scale −5, mirroring the mesh so the panorama reads correctly
    /// from inside. Type 2 uses a plane 10 units in front of the camera, sized to the screen width
    /// and the video's aspect ratio. For example, width 5.6 with a 1920×1080 video gives height 5.6
    /// / 1920 × 1080 = 3.15. Other types leave the mesh unchanged.
    /// </summary>
    void ChangeMeshShape(float videoWidth, float videoHeight, int type)
    {
        if (type == 1)
        {
            panoSphere.mesh = sphere;
            panoSphere.transform.localScale = new Vector3(-5f, 5f, 5f);
            panoSphere.transform.position = Vector3.zero;
        }
        else if (type == 2)
        {
            // Viewport points at depth 10 give the visible width at the plane's distance and its
            // centre.
            Vector3 c = mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10));
            Vector3 left = mainCamera.ViewportToWorldPoint(new Vector3(0f, 0.0f, 10));
            Vector3 right = mainCamera.ViewportToWorldPoint(new Vector3(1, 0.0f, 10));
            float width = right.x - left.x;
            panoSphere.mesh = plane;
            panoSphere.transform.localScale = new Vector3(width, width / videoWidth * videoHeight, 1f);
            panoSphere.transform.position = c;
        }
    }

    /// <summary>
    /// Downloads an image into prepareMR's shared material; on error it logs, leaves downloaded
    /// false and keeps the old texture.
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
        {
            downloaded = true;
        }
        prepareMR.sharedMaterial.mainTexture = www.texture;
    }

    #region  Jump Button
    public void BackToH5Gallery()
    {
        Debug.Log("BackToH5Gallery");
        Switcher.ReturnToAndroid(null);
    }

    /// <summary>
    /// Sends the scenic id of the video currently shown, which DoOpenShortVideo keeps updated.
    /// </summary>
    public void BackToH5Detail()
    {
        Debug.Log("BackToH5Detail" + curShortVideoInfo.scenic_id.ToString());
        Switcher.ReturnToAndroid(new MsgBetweenUnityAndNative() { type1 = MessageType_U2N.ChangeH5Page.ToString(), type2 = "CallDetail", para = curShortVideoInfo.scenic_id.ToString() });
    }

    /// <summary>
    /// Needs login data from Android: an empty string or UID "-1" sends the user to the H5 Account
    /// page instead. Otherwise it wraps the current scenic id, credentials and previous scene name
    /// in an EnterScenic message and changes scene.
    /// </summary>
    public void BackToUnityVideo()
    {
        Debug.Log("BackToUnityVideo");

        string loginInfo = UnityAndroidUtil.CallAndroid<string>("GetH5LoginInfo", string.Empty);
        H5LoginInfo loginInfoData = JsonConvert.DeserializeObject<H5LoginInfo>(loginInfo);
        if (loginInfo.Equals(string.Empty))
        {
            ToastTip.Show("还没有登录，请先登录:)", 2.5f);
            Switcher.ReturnToAndroid(new MsgBetweenUnityAndNative() { type1 = MessageType_U2N.ChangeH5Page.ToString(), type2 = "Account", para = string.Empty });
            return;
        }
        if (loginInfoData != null && loginInfoData.UID.Equals("-1"))
        {
            ToastTip.Show("还没有登录，请先登录:)", 2.5f);
            Switcher.ReturnToAndroid(new MsgBetweenUnityAndNative() { type1 = MessageType_U2N.ChangeH5Page.ToString(), type2 = "Account", para = string.Empty });
            return;
        }
        RENVARIX.Data.EnterScenicPara enterScenicPara = new RENVARIX.Data.EnterScenicPara()
        {
            ScenicID = curShortVideoInfo.scenic_id
            ,
            UID = loginInfoData.UID
            ,
            LoginState = loginInfoData.LoginState
            ,
            Token = loginInfoData.Token,
            previousScene = curSceneName,
        };

        string enterScenicPosData = JsonConvert.SerializeObject(enterScenicPara);
        MsgBetweenUnityAndNative enterSceincData = new MsgBetweenUnityAndNative() { type1 = MessageType_U2N.EnterScenic.ToString(), type2 = ReturnToNativeReason.GoScenicBeginVideo.ToString(), para = enterScenicPosData };
        string enterSceincDataJson = JsonConvert.SerializeObject(enterSceincData);
        Debug.Log("===========>>>>>>>>>" + enterSceincData.type1 + "/" + enterSceincData.type2);

        Switcher.ChangeSceneAndAction(enterSceincDataJson, true);
    }

    public void BackToH5StartPage()
    {
        Debug.Log("BackToH5StartPage");
    }

    public void BackToH5StartPageWithAnim()
    {
        Debug.Log("BackToH5StartPageWithAnim");
    }

    #endregion

    /// <summary>
    /// t, press and doubleTime form the double-Escape window: a second press within 2 seconds of
    /// the first quits.
    /// </summary>
    float t;
    bool press;
    float doubleTime = 2f;
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!press)
            {
                t = 0f;
                press = true;
                // Lowering the panel uses up the press: pushing t past the window clears press on
                // the next check, so the next Escape starts over.
                if (isDetailPanelUp)
                {
                    DetailPanelDown();
                    t = doubleTime + 1f;
                }
                else
                {
                    Msg.Log("Press Escape");
                    if (curSceneName == "Home")
                    {
                        ToastTip.Show("再点击一次返回，退出程序", 2.5f);
                    }
                    else if (curSceneName == "Scenic")
                    {
                        this.GetComponent<HomeSwitcher>().GoVideoList();
                    }
                }
            }
            else
            {
                // Second press inside the window asks Android to quit; t is pushed past the window
                // so press is cleared.
                UnityAndroidUtil.CallAndroid<string>("returnAndroidNormal", RENVARIX.Data.ReturnToNativeReason.QuitApplication.ToString());
                t = doubleTime + 1f;
            }
        }
        // Once t reaches doubleTime, press resets and a new first press is needed.
        if (t < doubleTime)
        {
            t += Time.deltaTime;
        }
        else
        {
            press = false;
        }
    }

    public void PlayVideo()
    {
        player.Control.Play();
    }

    public void PauseVideo()
    {
        player.Control.Pause();
    }

    public void CloseUniwebView()
    {
    }

    /// <summary>
    /// The web view calls are skipped when no web view is open.
    /// </summary>
    public void GoBack()
    {
        if (uni)
        {
            uni.GoBack();
        }
    }

    public void GoForward()
    {
        if (uni)
        {
            uni.GoForward();
        }
    }


    public GameObject uniwebView;
    GameObject uniWebClone;

    public bool uniwebViewOn;

    UniWebView uni;

    public GameObject  webviewPanel;

    //打开任意网页
    public void OpenUniwebView(string url)
    {
        // Creates a web view under this object and loads the URL. While it is open, video is
        // paused and global audio is muted, and OnCloseWebView undoes both. The frame is applied
        // at 0.6 and again at 4 seconds, after layout has had time to settle.
        Msg.Log("OpenUniwebView");
        GameObject go = GameObject.Instantiate(uniwebView, this.transform);
        uni = go.GetComponent<UniWebView>();
        uni.Load(url);
        uni.Show();
        uniwebViewOn = true;
        player.Control.Pause();

        AudioListener.volume = 0f;
        Invoke("InitUniwebFrame", 0.6f);
        Invoke("InitUniwebFrame", 4f);
        // Returning true lets the web view close after the video and audio are restored.
        uni.OnShouldClose += (view) =>
        {
            OnCloseWebView();
            return true;
        };
        webviewPanel.SetActive(true);
    }

    /// <summary>
    /// After 1.2 seconds it polls each frame and closes the web view once it reaches the given home
    /// URL. The loop ends when uniwebViewOn turns false.
    /// </summary>
    IEnumerator ReturnLoopCheck()
    {
        yield return new WaitForSeconds(1.2f);
        while (uniwebViewOn)
        {
            yield return 0;
            if (uni)
            {
                if (uni.Url.Equals("https://h5.tourvideo.example/#/"))
                {
                    OnCloseWebView();
                    CoroutineMgr.Stop("ReturnLoopCheck");
                }
            }
        }
    }

    //关闭页面的回调
    public void OnCloseWebView()
    {
        // Reverses OpenUniwebView: hides the panel, restores volume, resumes the video, then
        // destroys the web view object and clears the reference.
        webviewPanel.SetActive(false);
        AudioListener.volume = 1f;
        player.Control.Play();
        uniwebViewOn = false;

        if (uni)
        {
            Destroy(uni.gameObject);
            uni = null;
        }
    }

    public RectTransform fullRect;
    /// <summary>
    /// OS type 1 gets no top inset and a 100-pixel bottom inset; others get 95 at the top and 20 at
    /// the bottom. These offsets shrink fullRect, which the web view uses as its frame.
    /// </summary>
    void InitUniwebFrame()
    {
        int osType = UnityAndroidUtil.CallAndroid<int>("GetOSType", string.Empty);
        int topOffset = 95;
        int bottomOffset = 20;
        if (osType == 1)
        {
            topOffset = 0;
            bottomOffset = 100;
        }
        if (uni)
        {
            fullRect.offsetMax = new Vector2(0f, -topOffset);
            fullRect.offsetMin = new Vector2(0f, bottomOffset);
            uni.ReferenceRectTransform = fullRect;
            uni.UpdateFrame();
        }
    }


    /// <summary>
    /// Starts at "0" and keeps the last phone read from a logged-in user; a not-logged-in call
    /// reuses it.
    /// </summary>
    string phone = "0";
    /// <summary>
    /// Puts the phone number into the ticket page URL; a not-logged-in user gets a toast and the
    /// stored value.
    /// </summary>
    public void OpenTicket()
    {
        string loginInfo = UnityAndroidUtil.CallAndroid<string>("GetH5LoginInfo", string.Empty);
        H5LoginInfo loginInfoData = JsonConvert.DeserializeObject<H5LoginInfo>(loginInfo);
        if (loginInfo.Equals(string.Empty) || (loginInfoData != null && loginInfoData.UID.Equals("-1")))
        {
            UnityAndroidUtil.CallAndroid<string>("NativeToast", "没有登录");
        }
        else
        {
            phone = loginInfoData.Phone;
        }
        UnityAndroidUtil.CallAndroid<string>("NativeToast", "手机号:"+phone);
        string url = "http://tickets.example/#/index/scenic?t=0&ch=01&type=renvarix&value="+ phone;
        OpenUniwebView(url);
    }

    public void OpenShop()
    {
        // The shop address comes from the server-side config rather than a fixed string.
        OpenUniwebView(ConfigVisibleFromServer.shopURL);
    }

    public void OpenMiniGame()
    {
        string url = "https://h5.tourvideo.example/welcome/";
        OpenUniwebView(url);
    }

    public void OpenAround()
    {
        string url = "https://h5.tourvideo.example/welcome/plan2/";
        OpenUniwebView(url);
    }
}
