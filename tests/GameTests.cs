using System.Collections.Generic;
using System.Linq;
using Animancer;
using Example;
using RENVARIX.Data;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    const string Scenic = "{\"type1\":\"EnterScenic\",\"type2\":\"GoScenicBeginVideo\",\"para\":\"{\\\"ScenicID\\\":1,\\\"Token\\\":\\\"t\\\"}\"}";
    static readonly List<bool> mainUI = new List<bool>();
    static void OnShowAllMainUI(object o) => mainUI.Add((bool)o);

    /// <summary>The route is entered, then the game label's play button is clicked.</summary>
    static string EnterFromLabel<T>() where T : MonoBehaviour
    {
        string data = World.Fresh();
        mainUI.Clear();
        MsgCenter.RegisterMsg(typeof(GameTests), "GameObjectHandler_ShowAllMainUI", OnShowAllMainUI);
        Host.Start(Scenic);
        StubEngine.Frames(2);
        var label = new GameObject(typeof(T).Name).AddComponent<T>();
        var play = new GameObject("btPlay").AddComponent<Button>();
        typeof(T).GetField("btPlay").SetValue(label, play);
        StubEngine.Frame();
        StubInput.Click(play.gameObject);
        StubEngine.Frame();
        return data;
    }

    static void Tap(Camera cam, Vector3 world)
    {
        Vector3 p = cam.WorldToScreenPoint(world);
        StubEngine.Tap(p.x, p.y);
    }

    static string Clip(Component player) => player.GetComponent<AnimancerComponent>().States.Current.Clip.name;

    [Fact]
    public void LabelLoadsTheGameOverTheRouteAndHidesTheMainUI()
    {
        EnterFromLabel<UILabelGameCrazyBall>();
        MsgCenter.UnRegisterMsg(typeof(GameTests), "GameObjectHandler_ShowAllMainUI", OnShowAllMainUI);
        Assert.True(SceneManager.GetSceneByName("CrazyBall").isLoaded);
        Assert.True(SceneManager.GetSceneByName("Scenic").isLoaded);
        Assert.Equal(new[] { false }, mainUI);
        Assert.Equal("GameBall", Switcher.msgObjectFromNative.type1);
        Assert.Equal(Switcher.currentMsg, World.Native("SetStartUnityMsg").Last());
        Assert.Equal("EnterScenic", Singleton<DataProxy>.Instance.enterScenicPara.previousScene);
    }

    [Fact]
    public void CrazyBallMovesBallsAndSceneryAndActsOnAHit()
    {
        World.Fresh();
        Host.Start("{\"type1\":\"GameBall\",\"type2\":\"UnityGame\",\"para\":\"\"}");
        StubEngine.Frames(2);
        EnemyBallController ball = Object.FindObjectsOfType<EnemyBallController>().OrderBy(b => b.transform.position.z).First();
        GlobalObjectMover tree = Object.FindObjectOfType<GlobalObjectMover>();
        float z = ball.transform.position.z, t = tree.transform.position.z;
        StubEngine.Frame();
        float step = z - ball.transform.position.z;
        Assert.InRange(step / (Time.deltaTime * GameController.moveSpeed), 0.6f, 2f);
        Assert.Equal(Time.deltaTime * GameController.moveSpeed * 2f, t - tree.transform.position.z, 4);
        GameController.moveSpeed = 2f;
        z = ball.transform.position.z;
        StubEngine.Frame();
        Assert.Equal(2 * step, z - ball.transform.position.z, 4);
        GameController.moveSpeed = 1f;

        float last = 0;
        Assert.True(StubEngine.RunUntil(() => { if (ball) last = ball.transform.position.z; return !ball; }));
        Assert.True(last >= -6.5f && last - step < -6.5f);
        Assert.True(StubEngine.RunUntil(() => !tree));

        var player = Object.FindObjectOfType<PlayerControl_Crazyball>();
        Tap(Camera.main, player.transform.position + new Vector3(3, 3, 0));
        Assert.Equal("Idle", Clip(player));
        Tap(Camera.main, player.transform.position);
        Assert.Equal("Action", Clip(player));
        StubEngine.Frames(35);
        Assert.Equal("Idle", Clip(player));
    }

    [Fact]
    public void StackScoresTapsOnTheCharacterOnceTheMenuIsHidden()
    {
        World.Fresh();
        Host.Start("{\"type1\":\"GameStack\",\"type2\":\"UnityGame\",\"para\":\"\"}");
        StubEngine.Frames(2);
        var player = Object.FindObjectOfType<PlayerControl_Stack>();
        var game = Object.FindObjectOfType<GameController>();
        ParticleSystem stars = player.startParticle.GetComponentInChildren<ParticleSystem>();
        Tap(player.cam, player.transform.position);
        Assert.Equal(0, game.score);
        Assert.Equal("Idle", Clip(player));
        Assert.True(stars.emission.enabled);
        Assert.Equal(0f, player.heartParticle.emission.rateOverTime.constant);

        StubInput.Click(player.canvasGroup.transform.Find("btStart").gameObject);
        Assert.True(StubEngine.RunUntil(() => player.canvasGroup.alpha == 0f));
        Tap(player.cam, player.transform.position);
        Assert.Equal(10, game.score);
        Assert.Equal("Action", Clip(player));
        Assert.Equal(1f, player.heartParticle.emission.rateOverTime.constant);
        Assert.False(stars.emission.enabled);

        Tap(player.cam, GameObject.Find("Table(Clone)").transform.position);
        Assert.Equal(10, game.score);
        for (int i = 0; i < 34; i++) Tap(player.cam, player.transform.position);
        Assert.Equal(350, game.score);
        Assert.Equal(33, player.heartNumber);
        Assert.Equal(33f, player.heartParticle.emission.rateOverTime.constant);
    }

    [Fact]
    public void BackLeavesTheGameToTheRouteThenReturnsToTheNativeApp()
    {
        string data = EnterFromLabel<UILabelGameStack>();
        World.Serve(data, "user/member/task", "{\"gain_exp\":0}");
        var go = new GameObject("UIMainPanel");
        go.SetActive(false);
        var panel = go.AddComponent<UIMainPanel>();
        panel.OnReturnClick();
        StubEngine.Frame();
        MsgCenter.UnRegisterMsg(typeof(GameTests), "GameObjectHandler_ShowAllMainUI", OnShowAllMainUI);
        Assert.False(SceneManager.GetSceneByName("Stack").isLoaded);
        Assert.True(SceneManager.GetSceneByName("Scenic").isLoaded);
        Assert.Equal(new[] { false, true }, mainUI);
        Assert.Equal("EnterScenic", Switcher.msgObjectFromNative.type1);
        Assert.Equal("{\"ScenicID\":1,\"Token\":\"t\"}", Switcher.msgObjectFromNative.para);
        Assert.Empty(Singleton<DataProxy>.Instance.enterScenicPara.previousScene);
        Assert.Empty(World.Native("returnAndroidNormal"));

        panel.OnReturnClick();
        Assert.True(StubEngine.RunUntil(() => World.Native("returnAndroidNormal").Length == 1));
    }
}
