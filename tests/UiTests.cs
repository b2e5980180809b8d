/*
 * Exercises UIMgr, the orientation changer and the shared overlays (loading panel, confirm dialog,
 * toast) inside a started app. EnterScenic stores the orientation and starts with a message whose
 * para carries ScenicID 7 and a token, while the other tests build from World.Fresh alone. Panels
 * are opened and closed by name through Mgr. Checks that an object is gone wait one StubEngine
 * frame first, because Unity destroys objects at the end of the frame. The overlays are driven by
 * frame counts to check their timed fades.
 */
using System.Linq;
using Example;
using RENVARIX.UI;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    /// <summary>
    /// para is itself an escaped JSON string, which is parsed again to get ScenicID 7 and token tk.
    /// </summary>
    const string Enter = "{\"type1\":\"EnterScenic\",\"type2\":\"\",\"para\":\"{\\\"ScenicID\\\":7,\\\"Token\\\":\\\"tk\\\"}\"}";

    static UIMgr Mgr => Singleton<UIMgr>.Instance;

    /// <summary>Starts the app with the enter-scenic message, the stored orientation given.</summary>
    static void EnterScenic(bool landscape = true)
    {
        World.Fresh();
        // The stored value is inverted: 0 means landscape and 1 means portrait.
        PlayerPrefs.SetInt("IsLandscape", landscape ? 0 : 1);
        Host.Start(Enter);
        StubEngine.Frame();
    }

    static GameObject Find(string path) => StubInput.Find(path);

    [Fact]
    public void EnterScenicBuildsTheStoredOrientationsUiRootAndLoadsSceneOne()
    {
        // Orientation and status bar are set to the landscape state first, so the switch to
        // portrait shows in the asserts.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
        EnterScenic(false);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(AndroidStatusBar.States.Visible, AndroidStatusBar.statusBarState);
        GameObject root = Mgr.uiroot;
        Assert.Equal("Canvas", root.name);
        Assert.Equal("Portrait", Singleton<ScreenOriginChanger>.Instance.curPath);
        Assert.Same(root.GetComponent<Canvas>(), UIMgr.UIRootCanvas);
        Assert.Equal("Layer1", Mgr.GetLayer(1).name);
        Assert.Equal("Layer4", Mgr.GetLayer(4).name);
        Assert.Same(root.transform, Mgr.GetLayer(UILayer.Layer6).parent);
        Assert.Equal("tk", WebRequestHelper.userToken);
        Assert.Equal(7, Singleton<RENVARIX.Data.DataProxy>.Instance.enterScenicPara.ScenicID);
        // EnterScenic loads build index 1 and the short-video message loads index 2. The UI root
        // survives the scene change.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("等待一下~加载中...", Find("LoadingCanvas(Clone)/Panel/txtTitle").GetComponent<Text>().text);

        Switcher.ChangeSceneAndAction("{\"type1\":\"ShortVideo\",\"type2\":\"Home\",\"para\":\"\"}");
        StubEngine.Frame();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(root);
        Assert.Same(root, Mgr.UIRoot);
    }

    [Fact]
    public void PanelsOpenByNameOnTheirLayerReopenAndClose()
    {
        EnterScenic();
        BasePanel panel = Mgr.Open("UIShareSelectPanel", null, UILayer.Layer4);
        Assert.IsType<UIShareSelectPanel>(panel);
        Assert.Same(Mgr.GetLayer(UILayer.Layer4), panel.transform.parent);
        // The log names the landscape set the prefab came from.
        Assert.Contains("UI:加载LandscapeUI界面:UIShareSelectPanel", StubEngine.Logs.Last());
        StubEngine.Frame();
        // A share button closes the panel, and the frame after it lets the destroy complete so the
        // panel leaves panels.
        StubInput.Click(Find("Canvas/Layer4/UIShareSelectPanel/btQQ"));
        StubEngine.Frame();
        Assert.False(panel);
        Assert.Empty(Mgr.panels);

        panel = Mgr.Open("UIShareSelectPanel", null, UILayer.Layer4);
        // Opening a panel that is already open, on another layer, returns the same instance and
        // moves it there, leaving the old layer empty.
        Assert.Same(panel, Mgr.Open("UIShareSelectPanel", null, UILayer.Layer5));
        Assert.Same(Mgr.GetLayer(UILayer.Layer5), panel.transform.parent);
        Assert.Equal(0, Mgr.GetLayer(UILayer.Layer4).childCount);
        Mgr.Close("UIShareSelectPanel");
        StubEngine.Frame();
        Assert.False(panel);
        Assert.Empty(Mgr.panels);
    }

    [Fact]
    public void ClosingWithoutDestroyHidesThePanelForTheNextOpen()
    {
        EnterScenic();
        BasePanel panel = Mgr.Open("UIShareSelectPanel", null, UILayer.Layer4);
        // Passing false hides the panel and keeps it in panels, so the next Open reuses it.
        Mgr.Close("UIShareSelectPanel", false);
        StubEngine.Frame();
        Assert.True(panel);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Same(panel, Mgr.Open("UIShareSelectPanel"));
        Assert.True(panel.gameObject.activeInHierarchy);

        Mgr.CloseAll(false);
        StubEngine.Frame();
        Assert.False(panel.gameObject.activeSelf);
        Assert.Same(panel, Mgr.panels["UIShareSelectPanel"]);
        // CloseAll with no argument destroys the panels and empties the dictionary.
        Mgr.CloseAll();
        StubEngine.Frame();
        Assert.False(panel);
        Assert.Empty(Mgr.panels);
    }

    [Fact]
    public void LoadingOverlayClosesOnItsMessageAfterItsTween()
    {
        EnterScenic();
        GameObject overlay = Find("LoadingCanvas(Clone)");
        Assert.True(overlay.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(UILoadingPanel.isLoading);
        // The overlay stays fully opaque for twenty frames. After the close message it fades over
        // several frames and is destroyed within fifteen more.
        StubEngine.Frames(20);
        CanvasGroup group = overlay.GetComponent<CanvasGroup>();
        Assert.Equal(1f, group.alpha);

        MsgCenter.Call(this, "LoadingPanel_Close");
        StubEngine.Frames(5);
        Assert.True(overlay);
        Assert.InRange(group.alpha, 0.1f, 0.9f);
        Assert.True(StubEngine.RunUntil(() => !overlay, 15));
        Assert.False(UILoadingPanel.isLoading);
    }

    [Fact]
    public void LoadingOverlayClosesItselfAfterNineSeconds()
    {
        World.Fresh();
        // VideoBuffering uses circle[1] as the sprite and sets a fixed alpha on the image.
        UILoadingPanel.Open(LoadingPanelType.VideoBuffering, "缓冲");
        GameObject overlay = Find("LoadingCanvas(Clone)");
        UILoadingPanel panel = overlay.GetComponent<UILoadingPanel>();
        Assert.Same(panel.circle[1], panel.imgCircle.sprite);
        Assert.Equal(0.3921569f, panel.img.color.a);
        // The overlay still exists at 269 frames and is gone two frames later, so it closes itself
        // between those counts.
        StubEngine.Frames(269);
        Assert.True(overlay);
        StubEngine.Frames(2);
        Assert.False(overlay);
        Assert.False(UILoadingPanel.isLoading);
    }

    [Fact]
    public void ConfirmDialogButtonsCloseItAndRunTheirActionNextFrame()
    {
        World.Fresh();
        string ran = null;
        // ShowSelect hides btOK and uses the two labelled buttons, and 600 by 320 becomes the
        // dialog's sizeDelta.
        ConfirmDialog.ShowSelect("T", "C", "L", "R", () => ran = "left", () => ran = "right", 600, 320);
        var dialog = Find("ConfirmDialog(Clone)").GetComponent<ConfirmDialog>();
        Assert.Equal("C", dialog.txtContent.text);
        Assert.Equal("L", dialog.btCancel.GetComponentInChildren<Text>().text);
        Assert.False(dialog.btOK.gameObject.activeSelf);
        Assert.Equal(new Vector2(600, 320), ((RectTransform)dialog.self).sizeDelta);
        StubInput.Click(dialog.btCancel.gameObject);
        // The action runs only on the next frame, after the dialog has closed.
        Assert.Null(ran);
        StubEngine.Frame();
        Assert.Equal("left", ran);
        Assert.False(dialog);

        // Show runs the first action from btOK and the second from btConfirm.
        ConfirmDialog.Show("T", "C", () => ran = "ok", () => ran = "confirm");
        StubInput.Click(Find("ConfirmDialog(Clone)/Dialog/btOK"));
        StubEngine.Frame();
        Assert.Equal("ok", ran);
        ConfirmDialog.Show("T", "C", () => ran = "ok", () => ran = "confirm");
        StubInput.Click(Find("ConfirmDialog(Clone)/Dialog/Buttons/btConfirm"));
        StubEngine.Frame();
        Assert.Equal("confirm", ran);
        Assert.Null(GameObject.Find("ConfirmDialog(Clone)"));
    }

    [Fact]
    public void ToastShowsTheTextFadesAndHides()
    {
        World.Fresh();
        // With a duration of 1, the tip is half faded at frame 15 and hidden by frame 31.
        ToastTip.Show("hello", 1);
        GameObject tip = Find("ToastTip(Clone)/Tip");
        Assert.True(tip.activeSelf);
        Assert.Equal("hello", tip.GetComponentInChildren<Text>().text);
        StubEngine.Frames(15);
        Assert.InRange(tip.GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
        StubEngine.Frames(16);
        Assert.False(tip.activeSelf);

        // With the default duration it is still shown after 60 frames and hides within 16 more.
        ToastTip.Show("again");
        StubEngine.Frames(60);
        Assert.True(tip.activeSelf);
        Assert.Equal("again", tip.GetComponentInChildren<Text>().text);
        StubEngine.Frames(16);
        Assert.False(tip.activeSelf);
    }

    [Fact]
    public void SwitchingOrientationRebuildsTheUiAndReopensOpenPanels()
    {
        EnterScenic();
        var changer = Singleton<ScreenOriginChanger>.Instance;
        bool? raised = null;
        changer.OnScreenChangeToLandscape += v => raised = v;
        Mgr.Open("UIShareSelectPanel", null, UILayer.Layer4);
        GameObject oldRoot = Mgr.uiroot;

        // Setting IsLandscape writes PlayerPrefs at once, but the rebuild and the event come in
        // later frames. The old root is destroyed, and the open panel is reloaded from the
        // portrait set onto the new Layer4.
        changer.IsLandscape = false;
        Assert.Equal(1, PlayerPrefs.GetInt("IsLandscape"));
        Assert.True(StubEngine.RunUntil(() => raised != null, 10));
        Assert.False(raised);
        Assert.False(oldRoot);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(AndroidStatusBar.States.Visible, AndroidStatusBar.statusBarState);
        Assert.Contains(StubEngine.Logs, l => l.EndsWith("UI:加载PortraitUI界面:UIShareSelectPanel"));
        Assert.Same(Mgr.GetLayer(UILayer.Layer4), Mgr.panels["UIShareSelectPanel"].transform.parent);
        // Exactly one Canvas named Canvas remains, and it is the new root.
        Assert.Same(Object.FindObjectsOfType<Canvas>().Single(c => c.name == "Canvas").gameObject, Mgr.uiroot);

        raised = null;
        changer.IsLandscape = true;
        Assert.True(StubEngine.RunUntil(() => raised != null, 10));
        Assert.True(raised);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.Equal(AndroidStatusBar.States.Hidden, AndroidStatusBar.statusBarState);
        Assert.Equal("Layer4", Mgr.panels["UIShareSelectPanel"].transform.parent.name);
        // The changer is a singleton, so it is cleared before the test ends.
        changer.Clear();
    }
}
