/*
 * Plays idle on enable; any left-click whose ray from the main camera hits a collider within 300
 * units cross-fades to the action clip over 0.3 seconds, then back to idle when it ends.
 */
using UnityEngine;
using Animancer;
using DG.Tweening;


public class PlayerControl_Crazyball : MonoBehaviour
{
    #region clips
    [SerializeField]
    private AnimancerComponent _Animancer;
    [SerializeField]
    private AnimationClip _Idle;
    [SerializeField]
    private AnimationClip _Action;
    #endregion

    private RaycastHit hit = new RaycastHit();

    private void OnEnable()
    {
        _Animancer.Play(_Idle);
    }


    private void Update()
    {
        if (MouseRayClicker.ClickRaycast(Camera.main, out hit, 300))
        {
            Debug.Log("ClickRaycast");

            _Animancer.CrossFade(_Action, 0.3f).OnEnd = OnActionEnd;
        }
    }

    void OnActionEnd()
    {
        _Animancer.CrossFade(_Idle, 0.3f);
    }
}
