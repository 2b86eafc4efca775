/*
 * Owns one square RenderTexture, sized to the smaller screen side, created in OnEnable and
 * destroyed in OnDisable. Each time the game enters the traffic-accident state, Update starts
 * TakeScreenshot once, which renders the main camera into that texture with a 1.3 zoom. Attached
 * UITextures show the RenderTexture until GetTexture2D makes a Texture2D copy; the copy then
 * replaces it on every attached texture and in the texture property. Detach destroys the copy once
 * no UITexture remains attached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1. Takes a screenshot from main camera and generates render texture
/// 2. Shares texture to UITextures
/// 3. Encodes RenderTexture into Texture2D so it can hold content even when camera has been destroyed
/// </summary>
[ExecuteInEditMode]
public class ScreenshotController : SingletonMonoBehaviour<ScreenshotController>
{
    /// <summary>
    /// Delay before the capture, which then also waits for the end of the frame.
    /// </summary>
    public const float WAIT_SECONDS = 0.05f;
	
	/// <summary>
	/// Returns the Texture2D copy when one exists, otherwise the RenderTexture. A destroyed copy
	/// compares equal to null, so it falls back again.
	/// </summary>
	public Texture texture { get { return _texture2D != null ? (Texture)_texture2D : _canvas; } }

	/// <summary>
	/// Stops Update from starting a second capture during the same accident; returning to
	/// PlayingGame clears it.
	/// </summary>
	private bool _crashed;
	private RenderTexture _canvas;
	private Texture2D _texture2D;
	private List<UITexture> _uiTextures = new List<UITexture>();

    public void Attach(UITexture uiTexture)
    {
        // Ignores null and duplicates. A newly attached UITexture gets whichever texture is
        // current.
        if (uiTexture != null && !_uiTextures.Contains(uiTexture))
        {
            _uiTextures.Add(uiTexture);
            uiTexture.mainTexture = texture;
        }
    }

    public void Detach(UITexture uiTexture)
    {
        if (uiTexture != null)
        {
            _uiTextures.Remove(uiTexture);
        }
        // Also runs when the argument is null, so an empty list always drops the copy.
        if (_uiTextures.Count == 0 && _texture2D != null)
        {
            DestroyImmediate(_texture2D);
        }
    }
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// On a 1920 by 1080 screen the canvas is 1080 by 1080, with a 24-bit depth buffer.
		var minDimension = Mathf.Min(Screen.width, Screen.height);
		_canvas = new RenderTexture(minDimension, minDimension, 24, RenderTextureFormat.ARGB32);	
	}
	
	protected override void OnDisable()
	{
		DestroyImmediate(_canvas);
        if (_texture2D != null)
        {
            DestroyImmediate(_texture2D);
        }
		base.OnDisable();
	}

	private void CreateTexture2D()
	{
		// An existing copy is kept, so no new read happens.
		if (_texture2D == null)
        {
            Debug.Log("Move content from RenderTexture to Texture2D");
			// RGB24 keeps colour only; the alpha of the canvas is not copied.
			_texture2D = new Texture2D(_canvas.width, _canvas.height, TextureFormat.RGB24, false);	
			// ReadPixels reads from RenderTexture.active, so the canvas is made active for the
			// read and the previous target is restored afterwards.
			var oldRenderTexture = RenderTexture.active;
			RenderTexture.active = _canvas;
			_texture2D.ReadPixels(new Rect(0, 0, _canvas.width, _canvas.height), 0, 0);
			_texture2D.Apply();
			RenderTexture.active = oldRenderTexture;
            for (var i = 0; i < _uiTextures.Count; i++)
            {
                if (_uiTextures[i] != null)
                {
                    _uiTextures[i].mainTexture = _texture2D;
                }
            }
		}
	}
	
	public Texture2D GetTexture2D()
	{
		// Destroys the previous copy, forcing a fresh one. CreateTexture2D hands the new copy to
		// every attached UITexture.
		if (_texture2D != null)
		{
			DestroyImmediate(_texture2D);
		}
		_texture2D = null;
		CreateTexture2D();
		return _texture2D;
	}
    
	
	public IEnumerator TakeScreenshot()
	{
		yield return new WaitForSeconds(WAIT_SECONDS);	
		yield return new WaitForEndOfFrame();

		var camera = Camera.main;
	    if (camera == null)
	    {
	        Debug.Log("No active camera is found");
            yield break;
	    }

        // The camera's own target is saved and restored around the render, so its normal output is
        // unchanged.
        var prevRT = camera.targetTexture;
		camera.targetTexture = _canvas;
		// Scaling x and y of the projection by 1.3 enlarges the image about its centre, so the
		// outer parts fall outside the canvas.
		camera.projectionMatrix =camera.projectionMatrix * Matrix4x4.Scale(new Vector3(1.3f, 1.3f, 1.0f));
		camera.Render ();
		camera.targetTexture = prevRT;
        // Returns the camera to its automatically computed projection after the zoomed render.
        camera.ResetProjectionMatrix();

        Debug.Log("screenshoted!");
	}
    
	
	private void Update()
	{		
		if (GamePlay.state == GamePlay.State.PlayingTrafficAccidentEffect && !_crashed)
		{
			_crashed = true;
			StartCoroutine(TakeScreenshot());
        }
        else if (GamePlay.state == GamePlay.State.PlayingGame)
        {		
            // Re-arms the capture for the next accident.
            _crashed = false;
        }
    }
}
