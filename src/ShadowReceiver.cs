/*
 * Draws a given mesh at the given matrix with one serialized shadow material on layer 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShadowReceiver : SingletonMonoBehaviour<ShadowReceiver> {

	#region memners

	[SerializeField]
	private Material _shadowMaterial;


	#endregion



	#region utils

	public void RenderShadowReceiver(Mesh mesh, Matrix4x4 l2w ) {
		Graphics.DrawMesh (mesh, l2w, _shadowMaterial, 0);
	}


	#endregion



}
