/*
 * Module that queues the current scenic resort for video download when the
 * "VideoDownloadHandler_Download" message arrives. Queued resorts are stored as a comma-separated
 * list of scenic IDs in unityDownloads.txt under persistentDataPath. Finished videos are detected
 * as files at <persistentDataPath>/<ScenicID>/<videoID>.mp4. DownloadVideo checks the finished
 * file first, then the queue, then network reachability, and only appends the ID when none of
 * these stops it, asking for confirmation on mobile data. Both checks read
 * DataProxy.enterScenicPara, so it must be set before the message is sent.
 */
using System;
using System.IO;
using UnityEngine;
using RENVARIX;
using RENVARIX.Core;
using RENVARIX.Data;
using RENVARIX.Module;

namespace RENVARIX.Module.Business
{
    public class VideoDownloadHandler : BaseModule
    {
        /// <summary>
        /// Static, so the path is built once when the class is first used.
        /// </summary>
        public static string downloadFilePath = Application.persistentDataPath + "/" + "unityDownloads.txt";
        public bool Downloaded
        {
            get
            {
                Debug.Log("downPath:" + Application.persistentDataPath);
                if (File.Exists(VideoDownloadHandler.downloadFilePath))
                {
                    // File content such as "12,34," splits into "12", "34" and a trailing empty
                    // entry, and the empty entry never equals an ID.
                    string[] array = File.ReadAllText(VideoDownloadHandler.downloadFilePath).Split(new char[]
                    {
                        ','
                    });
                    for (int i = 0; i < array.Length; i++)
                    {
                        // Exact string comparison, so ID 3 does not match an entry of 34.
                        if (array[i].Equals(Singleton<DataProxy>.Instance.enterScenicPara.ScenicID.ToString()))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public bool DownloadOK
        {
            get
            {
                // For scenic 12 and current video 305, this checks
                // <persistentDataPath>/12/305.mp4.
                string path = string.Concat(new object[]
                {
                    Application.persistentDataPath,
                    "/",
                    Singleton<DataProxy>.Instance.enterScenicPara.ScenicID,
                    "/",
                    TLController.currentVideoID,
                    ".mp4"
                });
                return File.Exists(path);
            }
        }

        public void DownloadVideo(object o)
        {
            if (this.DownloadOK)
            {
                ConfirmDialog.Show(string.Empty, "这个视频已经下载过啦~", delegate
                {
                }, null, 570f, 300f);
            }
            else
            {
                if (this.Downloaded)
                {
                    ConfirmDialog.Show(string.Empty, "不要重复往下载列表添加该景区哦~", delegate
                    {
                    }, null, 570f, 300f);
                }
                else
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        ConfirmDialog.Show(string.Empty, "没有联网,请重试!", delegate
                        {
                        }, null, 570f, 300f);
                    }
                    else
                    {
                        // On mobile data, only the second callback writes the queue entry; the
                        // first callback does nothing.
                        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                        {
                            ConfirmDialog.ShowSelect(string.Empty, "非Wifi下载需要花费较大流量,是否继续?", "取消", "下载", delegate
                            {
                            }, delegate
                            {
                                this.CreateDownloadFlagFile();
                            }, 570f, 300f);
                        }
                        else
                        {
                            // On Wi-Fi or any other reachable network, the entry is written first
                            // and the confirmation is shown afterwards.
                            this.CreateDownloadFlagFile();
                            ConfirmDialog.Show(string.Empty, "已将该景区视频添加到下载列表!", delegate
                            {
                            }, null, 570f, 300f);
                        }
                    }
                }
            }
        }

        private void CreateDownloadFlagFile()
        {
            Debug.Log(Singleton<DataProxy>.Instance.enterScenicPara.ScenicID);
            if (File.Exists(VideoDownloadHandler.downloadFilePath))
            {
                // Each write adds the ID followed by a comma, so queuing 12 and then 34 gives
                // "12,34,", the format Downloaded splits.
                File.AppendAllText(VideoDownloadHandler.downloadFilePath, Singleton<DataProxy>.Instance.enterScenicPara.ScenicID + ",");
            }
            else
            {
                File.WriteAllText(VideoDownloadHandler.downloadFilePath, Singleton<DataProxy>.Instance.enterScenicPara.ScenicID + ",");
            }
        }

        public override void UnRegister()
        {
            // Uses the same message name and handler as Register, so the two calls pair up.
            MsgCenter.UnRegisterMsg(this, "VideoDownloadHandler_Download", DownloadVideo);
        }

        public override void Register()
        {
            MsgCenter.RegisterMsg(this, "VideoDownloadHandler_Download", DownloadVideo);
        }
    }
}
