/*
 * Plays idle on enable and, while the menu's canvas group is not fully opaque, scores clicks on
 * objects tagged "Player": each hit sends AddScore with 10 through MsgCenter, plays the action
 * clip and raises the heart emission rate. With the menu fully opaque, start particles emit and
 * the heart rate is zeroed.
 */
using UnityEngine;
using Animancer;
using DG.Tweening;
using UnityEngine.UI;

/*
 *  在原来的酷跑小人Control的基础上加了射线检测，检测是否点击到了小人模型，
 *  若点击到，则播放动画，加积分
 */


public class PlayerControl_Stack : MonoBehaviour
{
    #region clips
    [SerializeField]
    private AnimancerComponent _Animancer;
    [SerializeField]
    private AnimationClip _Idle;
    [SerializeField]
    private AnimationClip _Action;
    #endregion
    public CanvasGroup canvasGroup;
    public Camera cam;
    public GameObject startParticle;
    public ParticleSystem heartParticle;
    public int heartNumber;

    private RaycastHit hit = new RaycastHit();

    private void OnEnable()
    {
        _Animancer.Play(_Idle);
    }

    //射线检测
    private void Update()
    {
        // Any alpha other than exactly 1, including mid-fade values such as 0.5, counts as hidden.
        bool menuHidden = canvasGroup.alpha != 1;
        if (menuHidden)
        {
            if (MouseRayClicker.ClickRaycast(cam, out hit, 300) && hit.transform.tag == "Player")
            {
                Debug.Log("ClickRaycast");
                MsgCenter.Call(this, "AddScore", 10);

                _Animancer.CrossFade(_Action, 0.3f).OnEnd = OnActionEnd;

                //让飘心爱形状对象增量，最多增加33个
                if (heartNumber < 33)
                {
                    heartNumber++;
                }
                ParticleSystem.EmissionModule heart = heartParticle.emission;
                // The rate stops rising at 33, and heartNumber is not reset when the menu returns,
                // so after 5 earlier hits the next hit sets the rate straight to 6.
                heart.rateOverTime = heartNumber;
            }
        }
        if (menuHidden)
        {
            //未开始时，关闭开始页面的粒子
            startParticle.GetComponent<LegacyParticleManager>().SetEmit(false);
        }
        else
        {
            //游戏中，打开开始页面的粒子
            startParticle.GetComponent<LegacyParticleManager>().SetEmit(true);
            //開始したらHeartParticleの発生ゼロにする
            ParticleSystem.MinMaxCurve max = heartParticle.emission.rateOverTime;
            max.constant = 0;
            ParticleSystem.EmissionModule emission = heartParticle.emission;
            emission.rateOverTime = max;
        }
    }



    void OnActionEnd()
    {
        _Animancer.CrossFade(_Idle, 0.3f);
    }
}
