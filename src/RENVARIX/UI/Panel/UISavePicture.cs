/*
 * Photo-preview panel whose save, reselect and cancel actions all go through ImagePicker.instance.
 * Cancel asks for confirmation first. On confirm it quits the picker, asks GameObjectHandler to
 * show the main UI with the camera visible, and closes itself.
 */
using Assets.Script;
using System;
using UnityEngine;
using UnityEngine.UI;
using RENVARIX.UI.Panel;

namespace RENVARIX.UI.Panel
{
    public class UISavePicture : BasePanel
    {
        public Button SavePic;
        public Button ReselectPic;
        public Button Cancel;
        void OnDestroy()
        {
            Debug.Log("========>UISavePicture Destroy:" + transform.parent.name);
        }

        static Action sa;
        void Start()
        {
            Debug.Log("========>UISavePicture Start:" + transform.parent.name);
            // 保存图片
            SavePic.onClick.AddListener(OnSavePic);


            // 重新选择图片
            ReselectPic.onClick.AddListener(OnReselectPic);

            // 取消
            Cancel.onClick.AddListener(OnCancel);
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        void OnSavePic()
        {
            // 截屏，截下的图片存储到本地
            ImagePicker.instance.TakeScreenshotAndSave();
        }

        private void OnReselectPic()
        {
            Msg.Log("OnReselectPic");
            // Reselect only logs when ImagePicker.instance is null.
            if (ImagePicker.instance == null)
            {
                Msg.Log("ImagePicker.instance==null");
            }
            else
            {
                ImagePicker.instance.RePickImage();
            }
        }

        void OnCancel()
        {
            // The first callback is empty, so only the second action quits. The two trailing
            // numbers are passed to ShowSelect as given.
            ConfirmDialog.ShowSelect(string.Empty, "取消拍照浏览", "取消", "确定", 
				() => 
				{  
				}, 
				() =>
                {
                    ImagePicker.instance.OnQuit();
                    MsgCenter.Call(this, "GameObjectHandler_ShowAllMainUIWithCameraVisible", true);
                    Manager.Close("UISavePicture", true);
                }, 777f, 345f);
        }

    }

}
