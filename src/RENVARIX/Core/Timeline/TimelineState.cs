/*
 * Maps up, down and pause input to a playback direction, depending on whether the user has turned
 * around. Before the turn, up plays forward and down rewinds; after it, the mapping is swapped.
 * Each move first stores the direction in PlayerState.ForwardPlay, which TimelinePlayer.Resume
 * reads to choose its direction, and then calls the video player.
 */
using UnityEngine;

namespace  RENVARIX.Core.Timeline
{
    /// <summary>
    /// 掉头之前状态
    /// </summary>
    public class TimelineState_Forward : TimelineStateBase
    {
        public override void GoUp(TLController tl,object o)//向前
        {
            PlayerState.ForwardPlay = true;
            tl.videoPlayer.Play();
            Debug.Log("UI:掉头前:按上,正播");
        }
        public override void GoDown(TLController tl, object o)//向后
        {
            PlayerState.ForwardPlay = false;
            tl.videoPlayer.Rewind();
            Debug.Log("UI:掉头前:按下,倒播");
        }

        /// <summary>
        /// Only Pause checks for a missing video player; GoUp and GoDown require it to be set.
        /// </summary>
        public override void Pause(TLController tl, object o)
        {
            if (tl.videoPlayer == null)
            {
                Debug.Log("UI:FORWARD PAUSE NULL");
                return;
            }
            tl.videoPlayer.Pause();
        }

    }

    /// <summary>
    /// 掉头之后状态
    /// </summary>
    public class TimelineState_Back : TimelineStateBase
    {
        public override void GoUp(TLController tl, object o)
        {
            // Going up after the turn sets ForwardPlay false, so a later Resume continues
            // backward.
            PlayerState.ForwardPlay = false;
            tl.videoPlayer.Rewind();
            Debug.Log("UI:掉头后:按上,倒播");
        }

        public override void GoDown(TLController tl, object o)
        {
            PlayerState.ForwardPlay = true;
            tl.videoPlayer.Play();
            Debug.Log("UI:掉头后:按下,正播");
        }

        public override void Pause(TLController tl, object o)
        {
            if (tl.videoPlayer == null)
            {
                Debug.Log("UI:Back PAUSE NULL");
                return;
            }
            tl.videoPlayer.Pause();
        }
    }
    /// <summary>
    /// 基础状态
    /// </summary>
    public abstract class TimelineStateBase
    {
        public const float seekSpanTime = 0.2f;
           
        public abstract void Pause(TLController tl,object o);
        public abstract void GoUp(TLController tl, object o);
        public abstract void GoDown(TLController tl, object o);
    }
}
