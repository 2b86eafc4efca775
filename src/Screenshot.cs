/*
 * Captures a screen rectangle into a new Texture2D. GetScreenshot does this at once, and
 * TakeScreenshot does it at the end of the frame and passes the result to a callback. Only one
 * callback is stored, so a second TakeScreenshot before the first completes replaces it: the first
 * texture then goes to the second callback, and the second texture is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;

public static class Screenshot
{
    static bool hasAccess;
    static Action<Texture> callback;

    public static Texture2D GetScreenshot(Rect screenRect)
    {
        // Rounding up covers fractional rects: a 100.2 by 50 rect gives a 101 by 50 texture.
        int width = Mathf.CeilToInt(screenRect.width);
        int height = Mathf.CeilToInt(screenRect.height);
        var texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // Copies from the active render target to the texture's origin; Apply uploads the pixels.
        texture.ReadPixels (screenRect, 0, 0);
        texture.Apply();
        return texture;
    }

    public static void TakeScreenshot(Rect screenRect, Action<Texture> callback = null)
    {
        Screenshot.callback = callback;
        CoroutineStarter.StartCoroutine(takeScreenshotAndSave(screenRect));
    }

    private static IEnumerator takeScreenshotAndSave(Rect screenshotRect)
    {
        // Waits for the end of the frame so the frame has finished rendering before ReadPixels
        // reads it.
        yield return new WaitForEndOfFrame();

        var texture = GetScreenshot(screenshotRect);

        yield return new WaitForFixedUpdate();

        NotifyResultAndClearCallback(texture);
    }

    static void NotifyResultAndClearCallback(Texture texture)
    {
        if (callback != null)
        {
            callback (texture);
            callback = null;
        }
        else
        {
            // Nobody takes this texture, so it is freed here.
            UnityEngine.Object.Destroy(texture);
        }
    }
}
