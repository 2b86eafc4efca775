/*
 * On click, shows the optional photo frame and shares the texture held by ScreenshotController,
 * together with the [Localized] subject and body. It then raises the static OnShareClick event.
 * Clicking the frame hides it again.
 */
using System;
using Facebook.Unity;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ShareButton : MonoBehaviour {
    [SerializeField]
    private GameObject picturePrefab;

    [SerializeField]
    private PolaroidFrame frame;

    [Localized]
    private static string subject = "НОВЫЙ РЕКОРД В ГОЛОДНЫХ КОПАХ";

    [Localized]
    private static string body = "Зацени мой новый рекорд в Голодных копах! #голодныекопы \n Скачай: https://download.example/app";

    public static event Action OnShareClick;

    #region Unity lifecycle

    void Start() {
        if (frame != null) {
            // Subscribes through the frame's event listener, so clicking anywhere on the frame
            // hides it.
            UIEventListener.Get(frame.gameObject).onClick += onFrameClick;
        }
    }

    private void onFrameClick(GameObject go) {
        if (frame != null) {
            frame.SetActive(false);
        }
    }
    #endregion

    #region Input methods

    private void OnClick() {
        if (frame != null) {
            frame.SetActive(true);
        }
        // Shares whatever texture ScreenshotController holds at this moment; no new screenshot is
        // taken here.
        ShareController.ShareScreenshot(SingletonMonoBehaviour<ScreenshotController>.instance.texture,
                                        picturePrefab, subject, body);
        // Raised after the share call returns; it is null when nobody has subscribed.
        if (OnShareClick != null) {
            OnShareClick();
        }
    }
    #endregion
}
