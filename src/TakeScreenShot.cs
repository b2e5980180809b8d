/*
 * Renders a camera into a new RenderTexture and copies the given rect into a new Texture2D, either
 * in a coroutine that passes the texture to a callback or synchronously. Both then clear the
 * camera's target and the active texture and destroy the RenderTexture.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class TakeScreenShot
{


    static IEnumerator Capture(Camera camera, Rect rect, Action<Texture2D> action)
    {
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, -1);

        camera.targetTexture = rt;
        camera.Render();

        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels reads from RenderTexture.active, which is why it is set first; a rect of (0,
        // 0, 512, 256) gives a 512×256 texture.
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        yield return 0;
        action(screenShot);
        // For three seconds after the callback the camera still targets rt and rt stays active.
        yield return new WaitForSeconds(3);

        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
    }

    /// <summary>
    /// 截取的图片要显示到UI上
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect"></param>
    /// <param name="action"></param>
    public static void CaptureCamera(Camera camera, Rect rect, Action<Texture2D> action)
    {
        CoroutineMgr.Start(Capture(camera, rect, action));
    }
    /// <summary>
    /// 直接截图
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static Texture2D CaptureCamera1(Camera camera, Rect rect)
    {
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24, RenderTextureFormat.ARGB32);
        // The camera is enabled before rendering and disabled at the end, so it is left disabled
        // whatever its state on entry.
        camera.enabled = true;//这行代码是解决截图为黑背景的问题
        camera.targetTexture = rt;
        camera.Render();

        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        camera.enabled = false;
        return screenShot;
    }
}
