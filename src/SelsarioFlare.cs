/*
 * A flare component that also runs in edit mode and registers itself with SelsarioFlareBatch while
 * enabled. It exposes angle and distance falloff curves, each mapping an input linearly to a 0..1
 * weight. Each curve caches its scale and offset, recomputing them only when its begin or end
 * setting changes. Its gizmos show the flare's position and forward direction. When it is selected
 * with angle falloff on, they also draw a fan covering the falloff angles.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SelsarioFlare : MonoBehaviour {

	public Color color = Color.white;

	[RangeAttribute( 0f, 1f )]
	public float zoffset;
	[RangeAttribute( 0f, 1f )]
	public float sizeX = 1;
	[RangeAttribute( 0f, 1f )]
	public float sizeY = 1;
	[RangeAttribute( 0f, 10f )]
	public float scale = 1;

	public bool angleFallOff;
	[RangeAttribute( 0f, 180f)]
	[SerializeField]
	public float angleFallOffBegin = 45f;
	[RangeAttribute( 0f, 180f)]
	[SerializeField]
	public float angleFallOffEnd = 90f;

	/// <summary>
	/// Copies of the last begin and end values seen, used to detect edits and refresh the cached
	/// scale and offset.
	/// </summary>
	float _angleFallOffBeginPrev;
	float _angleFallOffEndPrev;
	float _angleFallOffScale;
	float _angleFallOffOffset;
	
	/// <summary>
	/// Takes a cosine and returns 1 at the begin angle, falling to 0 at the end angle, clamped.
	/// With 45 and 90 degrees, begin is 0.7071, end is 0, the scale is 1.414 and the offset is 0,
	/// so a dot of 0.3535 gives 0.5.
	/// </summary>
	public float GetAngleFallOff( float dot ){
		if( _angleFallOffBeginPrev != angleFallOffBegin || _angleFallOffEndPrev != angleFallOffEnd ){
			var begin = Mathf.Cos( Mathf.Deg2Rad * angleFallOffBegin );
			var end = Mathf.Cos( Mathf.Deg2Rad * angleFallOffEnd );
			var range = 1f / (end - begin);
			_angleFallOffScale = -range;
			_angleFallOffOffset = 1f + begin * range;
			
			_angleFallOffBeginPrev = angleFallOffBegin;
			_angleFallOffEndPrev = angleFallOffEnd;
		}
		var output = dot * _angleFallOffScale + _angleFallOffOffset;
		output = output < 0 ? 0 : output;
		output = output > 1 ? 1 : output;
		return output;
	}
	
	
	public bool distanceFallOff;
	public float distanceFallOffBegin = 100;
	public float distanceFallOffEnd = 200;
	float _distanceFallOffBeginPrev;
	float _distanceFallOffEndPrev;
	float _distanceFallOffScale;
	float _distanceFallOffOffset;
	
	/// <summary>
	/// Returns 1 at the begin distance, falling to 0 at the end distance, clamped. With 100 and
	/// 200, a range of 0.01 gives a scale of -0.01 and an offset of 2, so a distance of 150 gives
	/// 0.5.
	/// </summary>
	public float GetDistanceFallOff( float distance ){
		if( _distanceFallOffBeginPrev != distanceFallOffBegin || _distanceFallOffEndPrev != distanceFallOffEnd ){
			var range = 1f / (distanceFallOffEnd - distanceFallOffBegin);
			_distanceFallOffScale = -range;
			_distanceFallOffOffset = 1f + distanceFallOffBegin * range;
			
			_distanceFallOffBeginPrev = distanceFallOffBegin;
			_distanceFallOffEndPrev = distanceFallOffEnd;
		}
		var output = distance * _distanceFallOffScale + _distanceFallOffOffset;
		output = output < 0 ? 0 : output;
		output = output > 1 ? 1 : output;
		return output;
	}

	void OnEnable() {
		// register with manager
		SelsarioFlareBatch.AddFlare( this );
	}

	void OnDisable() {
		// remove from manager
		SelsarioFlareBatch.RemoveFlare( this );
	}

	void OnDrawGizmos() {
		Gizmos.color = color;
		Gizmos.DrawSphere( transform.position, 0.1f );
		Gizmos.color = Color.white;
		Gizmos.DrawRay( transform.position, transform.forward * 0.5f );
	}

	/// <summary>
	/// Shared by all instances and flagged DontSave, so it is not written into the scene.
	/// </summary>
	static Mesh GizmoMesh = null;
	void OnDrawGizmosSelected() {
		Gizmos.color = color;
		Gizmos.DrawSphere( transform.position, 0.1f );
		Gizmos.color = Color.white;
		Gizmos.DrawRay( transform.position, transform.forward );

		if( angleFallOff ){
			if( GizmoMesh == null ){
				GizmoMesh = new Mesh();
				GizmoMesh.name = "SelsarioFlareGizmoMesh";
				GizmoMesh.hideFlags = HideFlags.DontSave;
			}
			GizmoMesh.Clear();
			// One centre vertex plus two arcs of 128 points each; 256 must stay equal to twice
			// resolution.
			var vertices = new Vector3[1 + 256];
			var normals = new Vector3[1 + 256];

			vertices[0] = transform.position;
			normals[0] = Vector3.forward;
			int resolution = 128;
			var invResol = 1f / (resolution - 1);
			for( int i=0; i<resolution; ++i ){
				var raito = i * invResol;
				var deg = angleFallOffBegin + raito * (angleFallOffEnd - angleFallOffBegin);
				var cos = Mathf.Cos( deg * Mathf.Deg2Rad );
				var sin = Mathf.Sin( deg * Mathf.Deg2Rad );
				// The right-hand arc lies at unit distance in the forward/right plane, sweeping
				// from the begin angle to the end angle; the next line mirrors it to the left.
				vertices[1 + i] = transform.position + transform.forward * cos + transform.right * sin;
				normals[1 + i] = Vector3.forward;
				
				int left = resolution;
				vertices[1 + left + i] = transform.position + transform.forward * cos - transform.right * sin;
				normals[1 + left + i] = Vector3.forward;
			}
			
			// Each side fans 127 triangles out from the centre. The left side's winding is
			// reversed so both halves face the same way despite the mirrored arc.
			int[] triangles = new int[ 3 * (2 * resolution - 2) ];
			for( int i=0; i<resolution-1; ++i ){
				triangles[i*3+0] = 0;
				triangles[i*3+1] = 1 + i;
				triangles[i*3+2] = 1 + i + 1;
				
				int left = resolution-1;
				triangles[(i+left)*3+0] = 0;
				triangles[(i+left)*3+1] = 1 + resolution + i + 1;
				triangles[(i+left)*3+2] = 1 + resolution + i;
			}
			GizmoMesh.vertices = vertices;
			GizmoMesh.normals = normals;
			GizmoMesh.triangles = triangles;
			Gizmos.DrawMesh( GizmoMesh );
		}
	}

}
