/*
 * After each frame's updates, pins the object to a fixed height, places it a set distance ahead of
 * the main camera along z, and forces its z scale, leaving x untouched.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Skyplane : MonoBehaviour {

	#region member


	[SerializeField]
	private float heightOffset;

	[SerializeField]
	private float heightScale = 1f;

	[SerializeField]
	private float distance = 500f;

	#endregion

	#region unity

	void LateUpdate() {
		if (Camera.main == null) {
			return;
		}

		var tmpPos = transform.position;
		tmpPos.y = heightOffset;
		tmpPos.z = Camera.main.transform.position.z + distance;
		transform.position = tmpPos;


		var tmpScale = transform.localScale;
		tmpScale.z = heightScale;
		transform.localScale = tmpScale;
	}


	#endregion

	#region utils


	#endregion


}
