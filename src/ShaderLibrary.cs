/*
 * Preloads a serialized list of shaders by binding each one's first pass and drawing a degenerate
 * triangle into a tiny render texture. Awake registers the static instance and starts the
 * asynchronous warmup, which handles one shader per frame. Callers yield on
 * WaitAwakeAndWarmapAsync until the warmed flag is set. Init does the same work synchronously
 * within a single frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ShaderLibrary : MonoBehaviour {

	#region member

	[SerializeField]
	private Shader[] _shaders;

	private Material[] _dummyMaterials;
	private Dictionary<string, Shader> _dictionary;

	private static ShaderLibrary _instance;
	private bool _isWarmaped;
	#endregion
	
	


	#region unity

	void Awake() {
		_instance = this;
		StartCoroutine (InitAsync ());

	}

	#endregion



	#region utils

	/// <summary>
	/// Polls once per frame and keeps waiting while no instance has woken or its warmup is
	/// unfinished.
	/// </summary>
	public static IEnumerator WaitAwakeAndWarmapAsync() {
		while(_instance == null || _instance._isWarmaped == false) {
			yield return null;
		}

	}

	void Init() {
		float timeStamp1 = Time.realtimeSinceStartup;
		WarmupAllShaders ();
		float timeStamp2 = Time.realtimeSinceStartup;
		_isWarmaped = true;
		Debug.Log ("All shaders are preloaded (" + _shaders.Length + "): " + ((timeStamp2 - timeStamp1)*1000 ) +" ms");

	}

	IEnumerator InitAsync() {
		float timeStamp1 = Time.realtimeSinceStartup;
		yield return WarmupAllShadersAsync ();
		float timeStamp2 = Time.realtimeSinceStartup;
		_isWarmaped = true;
		Debug.Log ("All shaders are preloaded async (" + _shaders.Length + "): " + ((timeStamp2 - timeStamp1)*1000 ) +" ms");


	}
	#region warmup


	IEnumerator WarmupAllShadersAsync ()  {

		// The materials stay referenced in a field after warmup.
		_dummyMaterials = new Material[_shaders.Length];

		var tmpMesh = new Mesh ();
		// All three vertices sit at the origin, so the triangle covers no pixels but still issues
		// a draw with the bound pass.
		tmpMesh.vertices = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero };
		tmpMesh.SetTriangles (new int[] { 0, 1, 2 }, 0);
		var tmpTarget = new RenderTexture (4, 4, 0, RenderTextureFormat.ARGB32);


		FullScreenRenderer.setRT (tmpTarget);


		for (int i = 0; i < _shaders.Length; i++) {
			_dummyMaterials [i] = new Material (_shaders [i]);
			_dummyMaterials [i].SetPass (0);
			Graphics.DrawMeshNow (tmpMesh, Matrix4x4.identity);


			// One shader per frame, so the logged time spans as many frames as there are shaders.
			yield return new WaitForEndOfFrame ();
		}

		// Resets the FullScreenRenderer target to null before the temporary texture and mesh are
		// destroyed.
		FullScreenRenderer.setRT (null);

		DestroyImmediate (tmpTarget);
		DestroyImmediate (tmpMesh);

	}

	void WarmupAllShaders() {
		_dummyMaterials = new Material[_shaders.Length];

		var tmpMesh = new Mesh ();
		tmpMesh.vertices = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero };
		tmpMesh.SetTriangles (new int[] { 0, 1, 2 }, 0);

		var tmpTarget = new RenderTexture (4, 4, 0, RenderTextureFormat.ARGB32);

		FullScreenRenderer.setRT (tmpTarget);
		for (int i = 0; i < _shaders.Length; i++) {
			_dummyMaterials [i] = new Material (_shaders [i]);
			_dummyMaterials [i].SetPass (0);
			Graphics.DrawMeshNow (tmpMesh, Matrix4x4.identity);

		}
		FullScreenRenderer.setRT (null);

		DestroyImmediate (tmpTarget);
		DestroyImmediate (tmpMesh);

	}

	#endregion


	#endregion
}
