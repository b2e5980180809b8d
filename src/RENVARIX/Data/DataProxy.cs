/*
 * Singleton store for the current scenic resort: lists of videos, video metadata, voice packages,
 * GPS paths, route points and scenic points, plus timeline asset bundles keyed by name. Each
 * lookup scans a list with FirstOrDefault and returns the first match. A miss gives null, or a
 * fallback number for the scenic-point helpers. Two setters have side effects: setting
 * enterScenicPara hands the token to WebRequestHelper, and setting PlaySpeed broadcasts the speed
 * through MsgCenter. Clear empties the data lists but leaves TLAB and enterScenicPara alone;
 * ClearAB releases the bundles separately.
 */
using InfinityCode.OnlineMapsExamples;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENVARIX.Data
{
    public class DataProxy : Singleton<DataProxy>
    {
        private EnterScenicPara _enterScenicPara;

        public List<NVideoInfo> VideoInfos = new List<NVideoInfo>();

        public List<VideoExtraInfo> VideoExtraInfo = new List<VideoExtraInfo>();

        public List<VoicePackageInfo> VoicePackageInfo = new List<VoicePackageInfo>();

        public List<GPSInfos> GPSInfos = new List<GPSInfos>();

        public List<RoutePoint> RoutePoints = new List<RoutePoint>();

        public List<ScenicPoint> ScenicPoints = new List<ScenicPoint>();

        public List<ScenicPointInfo> ScenicPointInfos = new List<ScenicPointInfo>();

        /// <summary>
        /// Bundles loaded for timelines. ClearAB unloads them with Unload(true), which also
        /// destroys any objects already loaded from them.
        /// </summary>
        public Dictionary<string, AssetBundle> TLAB = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Playback multiplier that starts at normal speed (1).
        /// </summary>
        private int playSpeed = 1;

        public void Clear()
        {
            this.VideoInfos.Clear();
            this.VideoExtraInfo.Clear();
            this.VoicePackageInfo.Clear();
            this.GPSInfos.Clear();
            this.RoutePoints.Clear();
            this.ScenicPoints.Clear();
            this.ScenicPointInfos.Clear();
        }

        public long GetScenicPointID(long vid)
        {
            // Returns 0 when no scenic point info refers to vid.
            ScenicPointInfo scenicPointInfo = this.ScenicPointInfos.FirstOrDefault((ScenicPointInfo p) => p.video_id == vid);
            if (scenicPointInfo != null)
            {
                return scenicPointInfo.id;
            }
            return 0L;
        }

        public float GetScenicPointTime(long vid)
        {
            ScenicPointInfo scenicPointInfo = this.ScenicPointInfos.FirstOrDefault((ScenicPointInfo p) => p.video_id == vid);
            if (scenicPointInfo != null)
            {
                return scenicPointInfo.video_time;
            }
            // The fallback on a miss is 0.01 rather than 0.
            return 0.01f;
        }

        public EnterScenicPara enterScenicPara
        {
            get
            {
                return this._enterScenicPara;
            }
            set
            {
                this._enterScenicPara = value;
                // Value must not be null, because Token is read as part of the assignment.
                WebRequestHelper.userToken = value.Token;
            }
        }

        public int PlaySpeed
        {
            get
            {
                return this.playSpeed;
            }
            set
            {
                this.playSpeed = value;
                // The same value goes to both the timeline and the character animation so the two
                // stay in step; for example, setting 2 sends 2f to each.
                MsgCenter.Call(this, "TLController_SetPlaySpeed", (float)value);
                MsgCenter.Call(this, "Character_SetAniSpeed", (float)value);
                Debug.Log("UI:播放速度是 ==> " + value);
            }
        }

        public void ClearAB()
        {
            if (this.TLAB.Count != 0)
            {
                // Every bundle is unloaded before the dictionary is emptied; clearing first would
                // leave the bundles loaded with no handle to release them.
                foreach (KeyValuePair<string, AssetBundle> item in this.TLAB)
                {
                    item.Value.Unload(true);
                }
                this.TLAB.Clear();
                // Frees assets that became unreferenced once the bundles were unloaded.
                Resources.UnloadUnusedAssets();
                Debug.Log("UI:清理TimelineAB完成!");
            }
        }

        public VideoExtraInfo GetVideoExtraInfoByVideoIDNative(long id)
        {
            return this.VideoExtraInfo.FirstOrDefault((VideoExtraInfo p) => p.id == id);
        }

        public VideoExtraInfo GetScenicStartRoadInfo()
        {
            return this.VideoExtraInfo.FirstOrDefault((VideoExtraInfo p) => p.road_type == -1);
        }

        public NVideoInfo GetPathByVideoID(long id)
        {
            return this.VideoInfos.FirstOrDefault((NVideoInfo p) => p.video_id == id);
        }
    }
}
