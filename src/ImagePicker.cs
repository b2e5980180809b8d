using System;
using System.IO;
using UnityEngine;
using RENVARIX.UI;

/// <summary>
/// 选图拍照: picks a picture through the native app, then saves screenshots with it on screen.
/// Sits on the UITakePicture panel.
/// </summary>
public class ImagePicker : MonoBehaviour
{
    public static ImagePicker instance;
    public Texture2D picked;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// The native app answers with the picked file's path; an empty answer means cancelled.
    /// </summary>
    public void PickImage()
    {
        string path = UnityAndroidUtil.CallAndroid<string>("PickImage", string.Empty);
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            Debug.Log("UI:取消选图");
            return;
        }
        picked = new Texture2D(2, 2);
        picked.LoadImage(File.ReadAllBytes(path));
        Singleton<UIMgr>.Instance.Open("UISavePicture", picked, UILayer.Layer6);
    }

    public void RePickImage()
    {
        PickImage();
    }

    public void TakeScreenshotAndSave()
    {
        GameObject cam = GameObject.FindWithTag("CaptureCam");
        Camera camera = cam != null ? cam.GetComponent<Camera>() : Camera.main;
        Texture2D shot = TakeScreenShot.CaptureCamera1(camera, new Rect(0, 0, Screen.width, Screen.height));
        string file = Path.Combine(Application.persistentDataPath, "Screenshot_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
        File.WriteAllBytes(file, shot.EncodeToPNG());
        Debug.Log("UI:保存截图:" + file);
    }

    public void OnQuit()
    {
        picked = null;
        Singleton<UIMgr>.Instance.Close("UITakePicture", true);
    }
}
