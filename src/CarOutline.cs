/*
 * Feeds per-car colors to body and outline materials through a property block refilled just before
 * each render, in edit mode too. CarOutlineRenderer only holds the outline color and an optional
 * width. CarRenderer finds one in its parent's hierarchy on enable. The body gets its own color,
 * the outline gets its color times the tint, and both get the tint.
 */
using UnityEngine;

[ExecuteInEditMode] public class CarOutlineRenderer : MonoBehaviour {
	[SerializeField] float _customWidth = 0.0f;
	[SerializeField] Color _color = new Color (0.0f, 0.0f, 0.0f, 0.5f);

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public float customWidth {
		get { return _customWidth; }
	}
}

[ExecuteInEditMode] public class CarRenderer : MonoBehaviour {
	[SerializeField] Color _color = new Color (0.0f, 0.0f, 0.0f, 1.0f);
	Color _colorTint = new Color (1.0f, 1.0f, 1.0f, 1.0f);

	MeshRenderer carMeshRenderer = null;
	MeshRenderer carOutlineMeshRenderer = null;
	CarOutlineRenderer carOutlineRenderer = null;
	/// <summary>
	/// Null while disabled, which turns OnWillRenderObject into a no-op.
	/// </summary>
	MaterialPropertyBlock properties = null;

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public Color colorTint {
		get { return _colorTint; }
		set { _colorTint = value; }
	}

	void OnEnable() {
		properties = new MaterialPropertyBlock ();
		carMeshRenderer = GetComponent<MeshRenderer> ();

		if (transform.parent != null) {
			// Searches the parent and its children, inactive ones included, so the outline can be
			// a sibling of this renderer.
			carOutlineRenderer = transform.parent.GetComponentInChildren<CarOutlineRenderer> (true);
			if (carOutlineRenderer != null) {
				carOutlineMeshRenderer = carOutlineRenderer.GetComponent<MeshRenderer> ();
			}
		}
	}

	void OnDisable () {
		carMeshRenderer = null;
		carOutlineMeshRenderer = null;
		properties = null;
	}

	void OnWillRenderObject() {
		if (properties != null) {
			properties.Clear ();

			properties.SetColor (Snid.inst.ColorTint, _colorTint);

			if (carMeshRenderer != null) {
				properties.SetColor (Snid.inst.Color, _color);
				carMeshRenderer.SetPropertyBlock (properties);
			}

			if (carOutlineMeshRenderer != null) {
				properties.SetColor (Snid.inst.Color, carOutlineRenderer.color * _colorTint);
				// A width of zero leaves the material's own width in place.
				if (carOutlineRenderer.customWidth != 0.0f) {
					properties.SetFloat(Snid.inst.WidthInWS, carOutlineRenderer.customWidth);
				}
				carOutlineMeshRenderer.SetPropertyBlock (properties);
			}
		}
	}
}
