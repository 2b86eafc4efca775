/*
 * Draws one lane effect as a child mesh object. Awake adds the mesh components. Activate places
 * and scales the object for a lane and gives it a private copy of the effect's material.
 * Deactivate disables the object and destroys that copy. While an effect is set, LateUpdate writes
 * the effect's colors, scales and fade range into the material each frame.
 */
using UnityEngine;

public class RoadLaneEffectRenderer : MonoBehaviour
{
    MeshFilter meshFilter;
    MeshRenderer meshRenderer;

    RoadLaneEffect effect;
    Material material;

	public void UpdateMesh(Mesh mesh)
	{
        meshFilter.sharedMesh = mesh;
	}

	public void Activate (int laneIndex, RoadLaneEffect effect)
	{
		// The left edge sits at laneIndex - 2.5 lane widths, e.g. width 1 and lane 2 give x -0.5;
		// the lane-effect mesh spans 0..1 in x, so scaling by the width makes it cover that lane.
		transform.localPosition = new Vector3((laneIndex-2.5f) * SingletonMonoBehaviour<Road>.instance.LaneWidth, 0, 0);
		transform.localScale = new Vector3(SingletonMonoBehaviour<Road>.instance.LaneWidth, 1, 1);
	    this.effect = effect;

	    if (effect != null)
	    {
	        // Each activation instantiates a new material; the one of an earlier activation is
	        // destroyed first.
	        if (material != null)
	            DestroyImmediate(material);
	        material = Instantiate(effect.material);
	        meshRenderer.sharedMaterial = material;
	    }

		enabled = true;
	}

	public void Deactivate ()
	{
		enabled = false;
	    effect = null;

	    meshRenderer.sharedMaterial = null;

	    if (material != null)
            DestroyImmediate(material);
	}

    void Awake()
    {
        meshFilter = gameObject.AddComponent<MeshFilter>();
        meshRenderer = gameObject.AddComponent<MeshRenderer>();
    }

    void OnEnable()
    {
        meshRenderer.enabled = true;
    }

    void OnDisable()
    {
        meshRenderer.enabled = false;
    }
	
	void LateUpdate ()
	{
	    if (effect != null)
	    {
            material.SetColor(Snid.inst.Color, effect.color);
	        material.SetColor(Snid.inst.ColorBkg, effect.colorBkg);
            material.SetVector(Snid.inst.ScaleOffset, new Vector4(effect.laneScale, effect.laneShift, effect.widthScale, 0));

            // The pair (-deltaLength, end * deltaLength) defines a line that is 1 at
            // alphaFadeBegin and 0 at alphaFadeEnd, e.g. 100 and 200 give (-0.01, 2).
            float deltaLength = 1.0f / (effect.alphaFadeEnd - effect.alphaFadeBegin);
            material.SetVector(Snid.inst.FadeScaleOffset, new Vector4(-deltaLength, effect.alphaFadeEnd * deltaLength, 0, 0));
	    }
	}
}
