/*
 * Renders a picture layout through its own camera, crops the pixels under a capture widget, and
 * writes them as a timestamped PNG in a Shots folder under the persistent data path. It returns
 * the file path. SetTexture places the image to frame into the layout's UITexture and must be
 * called before CreatePicture.
 */
using System;
using UnityEngine;
using System.IO;

public class ScreenshotPicture : MonoBehaviour
{
    [SerializeField]
    UIPanel _uiPanel;
    [SerializeField]
    UITexture _uiTexture;
    [SerializeField]
    Camera _camera;
    [SerializeField]
    UIWidget _captureRect;

    private static string ScreenshotsPath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "Shots");
        }
    }

    public void SetTexture(Texture texture)
    {
        _uiTexture.mainTexture = texture;
    }

    public string CreatePicture()
    {
        int width = Screen.width;
        int height = Screen.height;

        RenderTexture oldRT = RenderTexture.active;

        // Screen-sized target with no depth buffer.
        var renderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);

        _camera.targetTexture = renderTexture;
        _camera.Render();
        _camera.targetTexture = null;

        // The code treats x and y as the left and bottom edges, and z and w as the right and top
        // edges, all measured from the panel centre.
        Vector4 drawingDims = _captureRect.drawingDimensions;

        var fullWidth = _uiPanel.width;
        var fullHeight = _uiPanel.height;

        // Maps panel units to pixels and rounds. For a panel 1000 wide on a 2000-pixel screen with
        // a left edge of -250: (-250 + 500) / 1000 * 2000 + 0.5 = 500.5, truncated to 500.
        int x1 = (int)((drawingDims.x + fullWidth * 0.5f) / fullWidth * width + 0.5f);
        int y1 = (int)((drawingDims.y + fullHeight * 0.5f) / fullHeight * height + 0.5f);
        int x2 = (int)((drawingDims.z + fullWidth * 0.5f) / fullWidth * width + 0.5f);
        int y2 = (int)((drawingDims.w + fullHeight * 0.5f) / fullHeight * height + 0.5f);

        var targetWidth = x2 - x1;
        var targetHeight = y2 - y1;

        Texture2D texture = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(x1, y1, targetWidth, targetHeight), 0, 0);

        RenderTexture.active = oldRT;
        DestroyImmediate(renderTexture);

        if (!Directory.Exists(ScreenshotsPath))
        {
            Directory.CreateDirectory(ScreenshotsPath);
        }

        // The name has one-second resolution, so two pictures created in the same second share a
        // path and the second overwrites the first.
        string path = Path.Combine(ScreenshotsPath, DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(path, texture.EncodeToPNG());
        DestroyImmediate(texture);
        return path;
    }
}
