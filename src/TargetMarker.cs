/*
 * Turns a marker toward the main camera every frame and scales its sprite with distance, never
 * below scale 1.
 */
using UnityEngine;

public class TargetMarker : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer sprite;

    [SerializeField]
    private float scaleByDistance;

	#region Unity lifecycle

	void Update() {
		// Does nothing in frames where there is no camera tagged as main.
		if (Camera.main == null) {
			return;
		}
		transform.LookAt(Camera.main.transform.position);

        float dist = Vector3.Distance(Camera.main.transform.position, transform.position);
        // The x axis is negated, which flips the sprite. For example, with scaleByDistance 0.1, a
        // distance of 20 gives scale 2, while a distance of 5 gives 0.5, which is raised to 1.
        sprite.transform.localScale = new Vector3(-1, 1, 1) * Mathf.Max(1, dist * scaleByDistance);
	}

	#endregion

}
