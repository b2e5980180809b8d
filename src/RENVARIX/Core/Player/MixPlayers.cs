/*
 * Two IMixedPlayer implementations let callers drive videos and still pictures through one
 * interface. The video player forwards each call to an AVPro MediaPlayer on the same GameObject
 * and converts milliseconds to seconds and back. The picture player only loads an image into a
 * RawImage; its timing members report zero and its playback calls do nothing.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

namespace RENVARIX.Core.Player
{

    /// <summary>
    /// 综合视频播放器（支持任意格式任意清晰度的视频播放）
    /// </summary>
    public class MixedAVVideoPlayer : MonoBehaviour, IMixedPlayer
    {
        MediaPlayer mp;

        /// <summary>
        /// The MediaPlayer on this GameObject is fetched lazily.
        /// </summary>
        public MediaPlayer Player
        {
            // Cached after the first lookup; if no MediaPlayer is on this GameObject it stays null
            // and is looked up again on each access.
            get
            {
                if (mp == null)
                {
                    mp = GetComponent<MediaPlayer>();
                }
                return mp;
            }
        }

        public float CurTime
        {
            get
            {
                return Player.Control.GetCurrentTimeMs() * 0.001f;
            }
        }

        public float DurationTime
        {
            get
            {
                return Player.Info.GetDurationMs() * 0.001f;
            }
        }

        void Awake()
        {

        }

        public bool OpenFile(string path)
        {
            // The final true asks AVPro to start playback once the file is ready, so no separate
            // Play call is needed.
            return Player.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);
        }

        public void Pause()
        {
            Player.Control.Pause();
        }

        public void Play()
        {
            Player.Control.Play();
        }

        public void Resume()
        {
            // Play is issued only when the player reports paused; otherwise Resume has no effect.
            if (Player.Control.IsPaused())
            {
                Player.Control.Play();
            }
        }

        public void Seek(object sec)
        {
            // The argument must hold a boxed float, because unboxing a boxed int or double this
            // way throws InvalidCastException; 1.5f seeks to 1500 ms.
            float s = (float)sec;
            Player.Control.Seek(s * 1000);
        }

        public void Stop()
        {
            Player.Control.Stop();
        }

        public void SetMute(bool f)
        {
            Player.Control.MuteAudio(f);
        }
    }

    /// <summary>
    /// 综合图片播放器
    /// </summary>
    public class MixedPicturePlayer : MonoBehaviour, IMixedPlayer
    {
        public RawImage picture;

        public float CurTime
        {
            get
            {
                return 0f;
            }
        }

        public float DurationTime
        {
            get
            {
                return 0f;
            }
        }

        public bool OpenFile(string path)
        {
            // The texture arrives later through the callback, so true is returned before the
            // picture changes, and the old texture stays shown until then.
            WebRequestHelper.GetTexture(path, (t) =>
            {
                picture.texture = t;
            });
            return true;
        }

        public void Pause()
        {

        }

        public void Play()
        {

        }

        public void Resume()
        {

        }

        public void Seek(object index)
        {

        }

        public void SetMute(bool f)
        {

        }

        public void Stop()
        {

        }
    }
}
