/*
 * Shows the screenshot and the top score in a frame, and lets only one frame at a time hold the
 * static isShowScreenshot flag. The frame that set the flag is the one that clears it, tracked by
 * showsScreenshot. Showing attaches frameTexture to ScreenshotController, and disabling detaches
 * it.
 */
using UnityEngine;

public class PolaroidFrame : MonoBehaviour
{
    /// <summary>
    /// Shared by all frames: true while one of them shows the screenshot.
    /// </summary>
    public static bool isShowScreenshot = false;

    [SerializeField]
    private UILabel scoreTxt;
    [SerializeField]
    private bool showOnEnable;
    [SerializeField]
    private UITexture frameTexture;
    private bool showsScreenshot;

    void OnEnable()
    {
        if(showOnEnable)
            SetActive (true);
    }

    void OnDisable()
    {
        // Releases the shared flag, if this frame holds it, and the texture. The null check covers
        // the controller being destroyed first during teardown.
        if (showsScreenshot)
            isShowScreenshot = showsScreenshot = false;
        if (SingletonMonoBehaviour<ScreenshotController>.instance != null)
        {
            SingletonMonoBehaviour<ScreenshotController>.instance.Detach(frameTexture);
        }
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            // Another frame already holds the screenshot, so this call changes nothing.
            if (isShowScreenshot)
                return;
            
            isShowScreenshot = showsScreenshot = true;

            SingletonMonoBehaviour<ScreenshotController>.instance.Attach(frameTexture);

            scoreTxt.text = SingletonMonoBehaviour<PlayerProfile>.instance.TopScore.ToString();
            gameObject.SetActive(true);
        }
        else
        {
            if (showsScreenshot)
                isShowScreenshot = showsScreenshot = false;
            // Hiding clears the texture but leaves it attached. The deactivation below calls
            // OnDisable when the object was active, and OnDisable does the Detach.
            frameTexture.mainTexture = null;
            gameObject.SetActive(false);
        }
    }
}
