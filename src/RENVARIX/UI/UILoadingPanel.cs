/*
 * Manages one shared loading overlay, created from a Resources prefab on the first Open and kept
 * across scene loads. Open sets the title and a style for each LoadingPanelType and registers the
 * "LoadingPanel_Close" message. Close plays the tween backwards, and its finish callback destroys
 * the overlay and clears instance. CloseN destroys the overlay nine seconds after the latest Open
 * whether or not Close was called. isLoading is true from Open until the overlay is destroyed.
 */
using DG.Tweening;
using RENVARIX.Core;
using RENVARIX.UI;
using System;

namespace RENVARIX.UI
{
    using RENVARIX.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class UILoadingPanel : MonoBehaviour
    {

        public RawImage img;
        public Text txtTitle;
        private const string loadingPanelPrefab = "UI/LoadingCanvas";
        public UIPlayTween upt;

        public Image imgCircle;

        public Sprite[] circle;

        /// <summary>
        /// Unity's overloaded equality makes a destroyed instance compare equal to null, so after
        /// CloseN the next Open builds a new overlay.
        /// </summary>
        private static UILoadingPanel instance = null;

        public static bool isLoading = false;

        public void Close(object o)
        {
            if (upt)
            {
                upt.Play(false);
            }
        }

        void OnDestroy()
        {
            MsgCenter.UnRegisterMsg(this, "LoadingPanel_Close", instance.Close);
            // isLoading is cleared on every destruction path, whether from the tween finish or
            // from CloseN.
            isLoading = false;
        }

        /// <summary>
        /// Reuses an existing instance, so a second Open sets the title and type again and
        /// starts the 9-second close again.
        /// </summary>
        public static void Open(LoadingPanelType type, string title)
        {
            if (instance == null)
            {
                GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(loadingPanelPrefab)) as GameObject;
                instance = obj.GetComponent<UILoadingPanel>();
            }
            isLoading = true;
            UnityEngine.Object.DontDestroyOnLoad(instance.gameObject);
            MsgCenter.RegisterMsg(instance, "LoadingPanel_Close", instance.Close);
            EventDelegate.Set(instance.upt.onFinished, () =>
            {
                UnityEngine.Object.DestroyImmediate(instance.gameObject);
                instance = null;
            });
            instance.txtTitle.text = title;
            // EnterScene keeps the prefab's look. SwitchVideo freezes a screenshot from the camera
            // tagged CaptureCam under an opaque grey tint. VideoBuffering uses the same grey at
            // about 39% alpha, so the content behind shows through.
            switch (type)
            {
                case LoadingPanelType.EnterScene:
                    break;
                case LoadingPanelType.SwitchVideo:
                    instance.imgCircle.sprite = instance.circle[1];
                    instance.img.color = new Color(0.772549f, 0.772549f, 0.772549f, 1);
                    // A missing camera with the CaptureCam tag makes this line throw.
                    instance.img.texture = TakeScreenShot.CaptureCamera1(GameObject.FindGameObjectWithTag("CaptureCam").GetComponent<Camera>(), new Rect(0, 0, Screen.width, Screen.height));
                    break;
                case LoadingPanelType.VideoBuffering:
                    instance.imgCircle.sprite = instance.circle[1];
                    instance.img.color = new Color(0.772549f, 0.772549f, 0.772549f, 0.3921569f);
                    break;
            }
            // The first child is switched on every time the overlay opens.
            instance.transform.GetChild(0).gameObject.SetActive(true);
            // Cancelling before invoking restarts the nine-second timer instead of queueing a
            // second close.
            instance.CancelInvoke("CloseN");
            instance.Invoke("CloseN", 9);
        }

        private void CloseN()
        {
            if (gameObject)
            {
                Destroy(gameObject);
            }
        }
    }

}
