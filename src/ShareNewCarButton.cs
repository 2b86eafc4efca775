/*
 * On click, takes a screenshot of just the screen area covered by a configured widget. When the
 * texture arrives, it shares it with the [Localized] subject and body and then destroys it at
 * once. GetRectByTransform turns the widget's four world corners into a screen-pixel rectangle
 * through the current UI camera.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class ShareNewCarButton : MonoBehaviour {
    [SerializeField]
    private Transform widgetForScreenshot;

    [SerializeField]
    private GameObject picturePrefab;

    [Localized]
	private static string subject = "НОВАЯ ТАЧКА В ГОЛОДНЫХ КОПАХ";
	[Localized]
	private static string body = "Зацени мою новую тачку в Голодных копах! #голодныекопы \n Скачай: https://download.example/app ";


	#region Input methods
	private void OnClick() {
        Rect screenshotRect = GetRectByTransform(widgetForScreenshot);
        Screenshot.TakeScreenshot(screenshotRect, onScreenshotReady);
	}
    #endregion

    /// <summary>
    /// ShareScreenshot must be finished with the texture by the time it returns, because the
    /// texture is destroyed immediately afterwards.
    /// </summary>
    private void onScreenshotReady(Texture texture) {
        ShareController.ShareScreenshot(texture, picturePrefab, subject, body);

        DestroyImmediate(texture);
    }

    private static Rect GetRectByTransform(Transform trans) {
        
        // The transform must carry a UIWidget, because its worldCorners are read without a null
        // check.
        var widget = trans.GetComponent<UIWidget>();

        var max = new Vector3(float.MaxValue
                                  , float.MaxValue
                                  , float.MaxValue);
        var min = new Vector3(float.MinValue
                                  , float.MinValue
                                  , float.MinValue);

        var corners = widget.worldCorners;
        // Despite their names, min ends up holding the component-wise largest corner and max the
        // smallest. For example, corners (0,0), (2,0), (0,1) and (2,1) give max (0,0) and min
        // (2,1), and the bounds built below still span from (0,0) to (2,1).
        for (int i = 0; i < 4; i++) {
            min = Vector3.Max(corners[i], min);
            max = Vector3.Min(corners[i], max);
        }

        var bounds = new Bounds(max, Vector3.zero);

        bounds.Encapsulate(min);

        var cam = UICamera.currentCamera;
        // WorldToScreenPoint returns pixels measured from the bottom-left of the screen, so x and
        // y are the rectangle's lower-left corner.
        var screenPosMin = cam.WorldToScreenPoint(bounds.min);
        var screenPosMax = cam.WorldToScreenPoint(bounds.max);
        var x = screenPosMin.x;
        var y = screenPosMin.y;
        var width = screenPosMax.x - screenPosMin.x;
        var height = screenPosMax.y - screenPosMin.y;
        return new Rect(x, y, width, height);
    }
}
