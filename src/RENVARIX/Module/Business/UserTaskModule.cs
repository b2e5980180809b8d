/*
 * Reports user task completions to the member task endpoint and shows any experience gained as an
 * Android toast. Register subscribes four message names to handlers, and UnRegister removes the
 * same name and handler pairs. Each handler builds a RequestUserTaskData with a task name and
 * resource id, serializes it to JSON, and posts it. On response it deserializes
 * ResponseUserTaskData and toasts only when gain_exp is nonzero. The panoramic watch handler takes
 * its id and browse time from TLController statics rather than from the message payload.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;
namespace RENVARIX.Module.Business
{
    public class UserTaskModule : BaseModule
    {
        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "UserTaskModule_TaskBuyVoice", TaskBuyVoice);
            MsgCenter.RegisterMsg(this, "UserTaskModule_TaskWatchVideo", TaskWatchVideo);
            MsgCenter.RegisterMsg(this, "UserTaskModule_TaskBuyVideoPanoramic", TaskBuyVideoPanoramic);
            MsgCenter.RegisterMsg(this, "UserTaskModule_TaskWatchVideoPanoramic", TaskWatchVideoPanoramic);
        }

        public override void UnRegister()
        {
            MsgCenter.UnRegisterMsg(this, "UserTaskModule_TaskBuyVoice", TaskBuyVoice);
            MsgCenter.UnRegisterMsg(this, "UserTaskModule_TaskWatchVideo", TaskWatchVideo);
            MsgCenter.UnRegisterMsg(this, "UserTaskModule_TaskBuyVideoPanoramic", TaskBuyVideoPanoramic);
            MsgCenter.UnRegisterMsg(this, "UserTaskModule_TaskWatchVideoPanoramic", TaskWatchVideoPanoramic);
        }

        /// <summary>
        /// 短视频浏览
        /// </summary>
        void TaskWatchVideo(object shortVID)
        {
            // The payload is unboxed straight to long, so senders must pass a boxed long; a boxed
            // int throws InvalidCastException here.
            long id = (long)shortVID;
            RENVARIX.Data.RequestUserTaskData content = new RENVARIX.Data.RequestUserTaskData{
                task_name = "TaskWatchVideo",
                resource_id = id
            };
            string taskJson = JsonConvert.SerializeObject(content);
            Debug.Log("TaskWatchVideo:" + id);
            // The callback runs once the request completes and parses the response body text as
            // JSON.
            WebRequestHelper.Post("https://api.dalberel.com/user/member/task", taskJson, (a) => {
                RENVARIX.Data.ResponseUserTaskData data = JsonConvert.DeserializeObject<RENVARIX.Data.ResponseUserTaskData>(a.downloadHandler.text);
                // With gain_exp 0 no toast is shown; with 5, the message reports 5 experience
                // gained from a short video.
                if(data.gain_exp != 0)
                    UnityAndroidUtil.CallAndroid<string>("NativeToast", string.Format("看短视频取得{0}经验",data.gain_exp));
            });
        }

        /// <summary>
        /// 360全景视频浏览
        /// </summary>
        private void TaskWatchVideoPanoramic(object datas)
        {
            // Both values are read when the message is handled, so they reflect whichever video
            // TLController holds at that moment.
            long id = RENVARIX.Core.TLController.currentVideoID;
            // If the browse time is floating point, the cast truncates toward zero, e.g. 12.9
            // becomes 12, before being sent as extra_value.
            int time = (int)RENVARIX.Core.TLController.userBrowseTime;
            RENVARIX.Data.RequestUserTaskData content = new RENVARIX.Data.RequestUserTaskData{
                task_name = "TaskWatchVideoPanoramic",
                resource_id =id,
                extra_value = time
            };
            string taskJson = JsonConvert.SerializeObject(content);
            Debug.Log("TaskWatchVideoPanoramic");
            WebRequestHelper.Post("https://api.dalberel.com/user/member/task", taskJson, (a) => {
                RENVARIX.Data.ResponseUserTaskData data = JsonConvert.DeserializeObject<RENVARIX.Data.ResponseUserTaskData>(a.downloadHandler.text);
                if(data.gain_exp != 0)
                    UnityAndroidUtil.CallAndroid<string>("NativeToast", string.Format("看全景视频取得{0}经验",data.gain_exp));
            });
        }

        /// <summary>
        /// Reports a voice pack purchase, sending the order id as resource_id.
        /// </summary>
        void TaskBuyVoice(object orderid)
        {
            // Like TaskWatchVideo, the payload must be a boxed long.
            long id = (long)orderid;
            RENVARIX.Data.RequestUserTaskData content = new RENVARIX.Data.RequestUserTaskData{
                task_name = "TaskBuyVoice",
                resource_id = id
            };
            string taskJson = JsonConvert.SerializeObject(content);
            Debug.Log("TaskBuyVoice:"+ id);
            WebRequestHelper.Post("https://api.dalberel.com/user/member/task", taskJson, (a) => {
                RENVARIX.Data.ResponseUserTaskData data = JsonConvert.DeserializeObject<RENVARIX.Data.ResponseUserTaskData>(a.downloadHandler.text);
                if(data.gain_exp != 0)
                    UnityAndroidUtil.CallAndroid<string>("NativeToast", string.Format("购买语音包取得{0}经验",data.gain_exp));
            });
        }

        /// <summary>
        /// Reports a panoramic video purchase; only the task name and toast text differ from
        /// TaskBuyVoice.
        /// </summary>
        void TaskBuyVideoPanoramic(object orderid)
        {
            long id = (long)orderid;
            RENVARIX.Data.RequestUserTaskData content = new RENVARIX.Data.RequestUserTaskData{
                task_name = "TaskBuyVideoPanoramic",
                resource_id = id
            };
            string taskJson = JsonConvert.SerializeObject(content);
            Debug.Log("TaskBuyVideoPanoramic:"+ id);
            WebRequestHelper.Post("https://api.dalberel.com/user/member/task", taskJson, (a) => {
                RENVARIX.Data.ResponseUserTaskData data = JsonConvert.DeserializeObject<RENVARIX.Data.ResponseUserTaskData>(a.downloadHandler.text);
                // The toast appears only for nonzero gain_exp, matching the other handlers.
                if(data.gain_exp != 0)
                    UnityAndroidUtil.CallAndroid<string>("NativeToast", string.Format("购买全景视频取得{0}经验",data.gain_exp));
            });
        }
    }
}
