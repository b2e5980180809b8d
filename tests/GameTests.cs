/*
 * Drives the two mini-games end to end through the test host: entering CrazyBall from a route
 * label and leaving it with Escape, the ball and scenery motion inside CrazyBall, and the scoring
 * and particle rules of Stack. Each test resets the world, either directly or through
 * ScenicTests.EnterArea, and starts the host with a JSON message whose type1 picks the game. It
 * then advances frames and taps screen points projected from world positions. Tap and Clip are the
 * shared helpers: Tap turns a world point into a screen tap, and Clip reads the name of the
 * Animancer clip currently playing.
 */
using System.Collections.Generic;
using System.Linq;
using Animancer;
using Example;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.UI.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{

    /// <summary>
    /// Projects the world point through the given camera and taps that pixel, so a hit is judged
    /// against what this camera shows rather than against fixed coordinates; the screen depth in z
    /// is dropped.
    /// </summary>
    static void Tap(Camera cam, Vector3 world)
    {
        Vector3 p = cam.WorldToScreenPoint(world);
        StubEngine.Tap(p.x, p.y);
    }

    /// <summary>
    /// Reads the clip of the current Animancer state, which is how the tests tell whether a tap
    /// started the Action animation or left Idle playing.
    /// </summary>
    static string Clip(Component player) => player.GetComponent<AnimancerComponent>().States.Current.Clip.name;

    /// <summary>The sample area is entered, road 102 opened and walked until its CrazyBall label shows; then its play button.</summary>
    static void EnterFromRouteLabel()
    {
        ScenicTests.EnterArea();
        // These 80 frames let the first load settle before the switch message, because a video
        // switch is only taken some time after the previous one.
        StubEngine.Frames(80);
        MsgCenter.Call(typeof(GameTests), "VideoSelector_SelectVideoByVideoID", 102L);
        // Waits up to 300 frames for road 102 to be current and the loading overlay to be gone
        // before the stick is pushed.
        Assert.True(StubEngine.RunUntil(() => TLController.currentVideoID == 102 && !RENVARIX.UI.UILoadingPanel.isLoading, 300));
        Object.FindObjectOfType<ETCJoystick>().StubMove(new Vector2(0, 1));
        Assert.True(StubEngine.RunUntil(() => Object.FindObjectOfType<UILabelGameCrazyBall>() != null, 300));
        // The stick is released before the click, so the player stands still while the game
        // starts.
        Object.FindObjectOfType<ETCJoystick>().StubRelease();
        StubEngine.Frame();
        // btPlay on the label launches the game; the frame that follows lets the scene load begin
        // before the caller checks anything.
        StubInput.Click(Object.FindObjectOfType<UILabelGameCrazyBall>().btPlay.gameObject);
        StubEngine.Frame();
    }

    [Fact]
    public void TheRouteLabelLoadsTheGameOverTheRouteAndBackLeavesIt()
    {
        EnterFromRouteLabel();
        // The loader is fetched once so that the same instance's forward camera can be compared
        // before and after leaving the game.
        var loader = Singleton<RENVARIX.Module.ModuleMgr>.Instance.GetModule("GameObjectLoader") as RENVARIX.Module.Business.GameObjectLoader;
        // While the game runs, its scene is loaded and the message handed to the game is the last
        // SetStartUnityMsg sent to the native side. The route's UI canvas and forward camera are
        // switched off.
        Assert.True(SceneManager.GetSceneByName("CrazyBall").IsValid());
        Assert.Equal("GameBall", Switcher.msgObjectFromNative.type1);
        Assert.Equal(Switcher.currentMsg, World.Native("SetStartUnityMsg").Last());
        Assert.False(RENVARIX.UI.UIMgr.UIRootCanvas.enabled);
        Assert.False(loader.forwardCam.activeSelf);

        // Escape inside the game closes it within one frame and restores the route: the scene is
        // unloaded, the canvas and camera come back, the message type becomes EnterScenic, and
        // returnAndroidNormal is not sent.
        StubEngine.Key(KeyCode.Escape);
        StubEngine.Frame();
        Assert.False(SceneManager.GetSceneByName("CrazyBall").IsValid());
        Assert.True(RENVARIX.UI.UIMgr.UIRootCanvas.enabled);
        Assert.True(loader.forwardCam.activeSelf);
        Assert.Equal("EnterScenic", Switcher.msgObjectFromNative.type1);
        Assert.Empty(World.Native("returnAndroidNormal"));
        // The route must respond again after the return: 30 frames of walking move the video on by
        // more than half a second.
        float t = Object.FindObjectOfType<TLController>().videoPlayer.CurTime;
        Object.FindObjectOfType<ETCJoystick>().StubMove(new Vector2(0, 1));
        StubEngine.Frames(30);
        Assert.True(Object.FindObjectOfType<TLController>().videoPlayer.CurTime > t + 0.5f);

        // A second Escape, pressed on the route itself, leaves the app and sends
        // returnAndroidNormal exactly once.
        StubEngine.Key(KeyCode.Escape);
        Assert.True(StubEngine.RunUntil(() => World.Native("returnAndroidNormal").Length == 1));
    }

    [Fact]
    public void CrazyBallMovesBallsAndSceneryAndActsOnAHit()
    {
        World.Fresh();
        // Starts the host directly in the game with type1 GameBall and an empty para, without
        // entering the route first.
        Host.Start("{\"type1\":\"GameBall\",\"type2\":\"UnityGame\",\"para\":\"\"}");
        StubEngine.Frames(2);
        // Picks the ball with the smallest z. Balls move toward -z, so this ball reaches the
        // removal limit first.
        EnemyBallController ball = Object.FindObjectsOfType<EnemyBallController>().OrderBy(b => b.transform.position.z).First();
        GlobalObjectMover tree = Object.FindObjectOfType<GlobalObjectMover>();
        float z = ball.transform.position.z, t = tree.transform.position.z;
        StubEngine.Frame();
        float step = z - ball.transform.position.z;
        // A ball's step per frame only has to fall within 0.6 to 2 times deltaTime × moveSpeed,
        // while scenery must move exactly 2 × deltaTime × moveSpeed. For example, at deltaTime
        // 1/30 and moveSpeed 1, a tree moves 0.0667 per frame.
        Assert.InRange(step / (Time.deltaTime * GameController.moveSpeed), 0.6f, 2f);
        Assert.Equal(Time.deltaTime * GameController.moveSpeed * 2f, t - tree.transform.position.z, 4);
        // Doubling the static moveSpeed must double the ball's step on the next frame, so the
        // speed is read every frame. It is set back to 1 because the field is static.
        GameController.moveSpeed = 2f;
        z = ball.transform.position.z;
        StubEngine.Frame();
        Assert.Equal(2 * step, z - ball.transform.position.z, 4);
        GameController.moveSpeed = 1f;

        float last = 0;
        // Records the ball's z on every frame until it is destroyed; Unity's overloaded bool test
        // is false for a destroyed object.
        Assert.True(StubEngine.RunUntil(() => { if (ball) last = ball.transform.position.z; return !ball; }));
        // The last z seen is still at or above -6.5, and one more step would take it below, so the
        // ball is removed on the frame it would pass -6.5. The tree is removed later as well.
        Assert.True(last >= -6.5f && last - step < -6.5f);
        Assert.True(StubEngine.RunUntil(() => !tree));

        var player = Object.FindObjectOfType<PlayerControl_Crazyball>();
        // A tap 3 units away from the player keeps Idle playing. A tap on the player plays Action,
        // which returns to Idle within 35 frames.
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
        // Starts the Stack game directly with type1 GameStack.
        Host.Start("{\"type1\":\"GameStack\",\"type2\":\"UnityGame\",\"para\":\"\"}");
        StubEngine.Frames(2);
        var player = Object.FindObjectOfType<PlayerControl_Stack>();
        var game = Object.FindObjectOfType<GameController>();
        ParticleSystem stars = player.startParticle.GetComponentInChildren<ParticleSystem>();
        // While the start menu shows, a tap on the character scores nothing: the score stays 0,
        // Idle keeps playing, the stars keep emitting and the heart rate stays 0.
        Tap(player.cam, player.transform.position);
        Assert.Equal(0, game.score);
        Assert.Equal("Idle", Clip(player));
        Assert.True(stars.emission.enabled);
        Assert.Equal(0f, player.heartParticle.emission.rateOverTime.constant);

        // btStart fades out the menu's canvas group, and taps only count once its alpha reaches 0.
        StubInput.Click(player.canvasGroup.transform.Find("btStart").gameObject);
        Assert.True(StubEngine.RunUntil(() => player.canvasGroup.alpha == 0f));
        // With the menu hidden, one hit scores 10, plays Action, sets the heart emission rate to 1
        // and stops the stars.
        Tap(player.cam, player.transform.position);
        Assert.Equal(10, game.score);
        Assert.Equal("Action", Clip(player));
        Assert.Equal(1f, player.heartParticle.emission.rateOverTime.constant);
        Assert.False(stars.emission.enabled);

        // A tap on the spawned table misses the character and leaves the score at 10.
        Tap(player.cam, GameObject.Find("Table(Clone)").transform.position);
        Assert.Equal(10, game.score);
        // 34 more hits give 10 + 34 × 10 = 350. heartNumber ends at 33, not 35, and the heart
        // emission rate follows heartNumber.
        for (int i = 0; i < 34; i++) Tap(player.cam, player.transform.position);
        Assert.Equal(350, game.score);
        Assert.Equal(33, player.heartNumber);
        Assert.Equal(33f, player.heartParticle.emission.rateOverTime.constant);
    }
}
