/*
 * Plain data records for the scenic-tour client: login and scenic-entry parameters, scenic resort
 * and scenic point descriptions, video URLs and per-video metadata with timeline events, voice
 * packages, payment replies, and user task requests and results. Almost all of them are bare
 * public fields with no logic, and DataProxy keeps lists of several of them for lookup by ID.
 * ResponsePayData extends ResponseJsonData, so a payment reply carries the shared ret and msg
 * fields plus a PayData body. NVideoInfo is the one type with behaviour: it orders itself by
 * video_id.
 */
using System;
using System.Collections.Generic;
using RENVARIX.Data.Timeline;

namespace RENVARIX.Data
{
    public class GPSInfos
    {
        /// <summary>
        /// Starts at 0, the same value VideoSelector refuses to switch to, so a record whose ID is
        /// never set cannot start playback through that path.
        /// </summary>
        public long video_id = 0L;

        public string gps_path;

        public bool is_default_path;
    }
    public class MsgBetweenUnityAndNative
    {
        public string type1;
        public string type2;
        public string para;
    }
    public class H5LoginInfo
    {
        public string UID;

        public string Token;

        public bool LoginState;

        public string Phone;
    }

    public class EnterScenicPara
    {
        public string previousScene;

        public long ScenicID;

        public string ScenicName;

        public string UID;

        public bool LoginState;

        public string Token;
    }
    public class AScenicInfo
    {
        public long id;

        public string name;

        public int province_code;

        public int city_code;

        public int town_code;

        public string introduce;

        public string img;

        public List<long> video;

        public List<long> voice;

        public string level;

        public string share_url;

        public int hot;

        public float length;
    }

    [Serializable]
    public class ResponseJsonData
    {
        public string ret;
        public string msg;
    }
    [Serializable]
    public class ResponsePayData : ResponseJsonData
    {
        public PayData data;
    }
    [Serializable]
    public class PayData
    {
        public string wapPayHtmlForm;
        public string pay_url;
        public string pay;
        public string orderNo;
    }

    public class ScenicPointInfo
    {
        public long id;
        public string name;
        public long video_id;
        public float video_time;
    }
    public class ScenicPoint
    {
        public long id;

        public string name;

        public long scenic_resort_id;

        public string img;

        public string img_1x1;

        public int level;

        public int sort;

        public ScenicPointVideoInfo video_info;

        public double[] geog_point;
    }

    /// <summary>
    /// Sorting a List&lt;NVideoInfo&gt; uses this comparison and orders entries by ascending
    /// video_id; for example, IDs 7 and 3 sort as 3, 7.
    /// </summary>
    public class NVideoInfo : IComparable<NVideoInfo>
    {
        public long video_id;
        public string video_url;
        public string video_h5_url;
        public string video_yy_url;
        public string video_yyh265_url;
        public string video_yyl_url;
        public string bgm_url;
        public string timeline_url;

        public int CompareTo(NVideoInfo other)
        {
            return this.video_id.CompareTo(other.video_id);
        }
    }
    public class VideoExtraInfo
    {
        /// <summary>
        /// 视频ID
        /// </summary>
        public long id;
        /// <summary>
        /// IDs of the videos to move to by default after and before this one.
        /// </summary>
        public long default_next_video_id;
        public long default_previous_video_id;
        public long scene_point_id;
        /// <summary>
        /// A value of -1 marks the scenic resort's starting road, which is how
        /// DataProxy.GetScenicStartRoadInfo finds it.
        /// </summary>
        public int road_type;
        public string name;
        public string description;
        public float length;
        public bool pay;
        /// <summary>
        /// VideoSelector.CheckVideoPayment treats a price above 0.005 as paid and asks the order
        /// service before playing. Anything at or below that plays directly.
        /// </summary>
        public float price;
        public List<TimeLineEvent> tl_evts;
    }
    public class ItemVoiceData
    {
        public string name;
        public string comm_desp;
        public string url;
    }
    public class VoicePackageInfo
    {
        public long id;
        public double price;
        public string desp;
        public int paid;
        public int amount;
        public List<ItemVoiceData> comms;
    }
    public class ItemVoiceInfo
    {
        public string packageID;
        public string voiceDesp;
        public string packageDesp;

        public double price;

        public int amount;

        public string url;

        public bool hasBought;
    }
    /// <summary>
    /// Task names as string constants, each value spelled exactly like its constant name.
    /// </summary>
    public class UserTaskType
    {
        public const string TaskBuyVoice = "TaskBuyVoice";
        public const string TaskWatchVideo = "TaskWatchVideo";
        public const string TaskBuyVideoPanoramic = "TaskBuyVideoPanoramic";
        public const string TaskWatchVideoPanoramic = "TaskWatchVideoPanoramic";
    }
    public class RequestUserTaskData
    {
        public string task_name;
        public long resource_id;
        public int extra_value;
    }
    public class ResponseUserTaskData
    {
        public int level;
        public int status;
        public int gain_exp;
        public bool is_completed;
        public UserExperience experience;
    }
    public class UserExperience
    {
        public int total;
        public int current;
    }
}
