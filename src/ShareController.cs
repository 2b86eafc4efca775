/*
 * Shares an image through an Android send intent. ShareScreenshot localises the subject and body,
 * then builds the image: it instantiates a picture prefab, puts the content texture into its
 * ScreenshotPicture and saves the result as a PNG. It then starts an ACTION_SEND intent carrying
 * the file URI, the body text and the subject. The body reaches Share through the static _body
 * field. In the editor the picture is still generated, but nothing is shared.
 */
using UnityEngine;

public static class ShareController
{
    static string _body;

    private static string GenerateNicePicture(Texture content, GameObject picturePrefab)
    {
        var pictureInstance = GameObject.Instantiate(picturePrefab);
        pictureInstance.transform.position = new Vector3(0f, 1000f, 0f);

        try
        {
            var screenshotPicture = pictureInstance.GetComponentInChildren<ScreenshotPicture>();
            if (screenshotPicture == null)
            {
                Debug.LogError("ScreenshotPicture not found for picture: " + picturePrefab.name);
                return null;
            }

            screenshotPicture.SetTexture(content);

            // BroadcastMessage calls Start, Update and LateUpdate on every component of the
            // instance and its children, so it can set itself up within this call before
            // CreatePicture renders it.
            pictureInstance.BroadcastMessage("Start");
            pictureInstance.BroadcastMessage("Update");
            pictureInstance.BroadcastMessage("LateUpdate");
            return screenshotPicture.CreatePicture();
        }
        finally
        {
            // Runs on every path, including the early null return and any exception from
            // CreatePicture.
            GameObject.DestroyImmediate(pictureInstance);
        }
    }

    public static void ShareScreenshot(Texture content, GameObject picturePrefab, string subject, string body)
    {
        subject = LocaleContainer.Process(subject);
        body = LocaleContainer.Process(body);

        // Null when the prefab has no ScreenshotPicture.
        string screenshotURL = GenerateNicePicture(content, picturePrefab);

        Debug.Log ("ShareCrashedScreenshot");
        if (Application.isEditor)
        {
            Debug.LogError("Share logic is not implemented in Editor");
            return;
        }

        if (string.IsNullOrEmpty(screenshotURL))
        {
            Debug.LogError("screenshotURL is empty!");
            return;
        }

        _body = body;

        try
        {
            // Exceptions from the Java calls are logged and not rethrown.
            Share(screenshotURL, subject);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Share exception : " + e.Message);
        }
    }

    private static void Share(string screenshotURL, string msg)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + screenshotURL);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), _body);
        // msg carries the localised subject from ShareScreenshot.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), msg);
        // The type set again is still the picture's, so receiving apps take the attached stream
        // as an image.
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);

        // Dispose releases the Java-side reference each wrapper holds.
        currentActivity.Dispose();
        unity.Dispose();
        uriObject.Dispose();
        uriClass.Dispose();
        intentObject.Dispose();
        intentClass.Dispose();
    }
}
