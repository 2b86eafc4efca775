/*
 * Holds the inspector settings for one lane effect: the source material, two colors, the lane
 * shift and scale, the width scale and the distances where alpha fading begins and ends.
 * RoadLaneEffectRenderer copies the material and writes these values into the copy every frame.
 */
using UnityEngine;

public class RoadLaneEffect : MonoBehaviour
{
    [SerializeField]
    Material _material;

    [SerializeField]
	float _laneShift;

    [SerializeField]
    Color _color = Color.white;

	[SerializeField]
    Color _colorBkg = Color.black;

    [SerializeField]
    float _laneScale = 1f;

    [SerializeField]
    float _widthScale = 1f;

    [SerializeField]
    float _alphaFadeBegin = 100f;

    [SerializeField]
    float _alphaFadeEnd = 200f;

    public Material material { get { return _material; } }
    public Color color { get { return _color; } }
    public Color colorBkg { get { return _colorBkg; } }
    public float laneShift { get { return _laneShift; } }
    public float laneScale { get { return _laneScale; } }
    public float widthScale { get { return _widthScale; } }
    public float alphaFadeBegin { get { return _alphaFadeBegin; } }
    public float alphaFadeEnd { get { return _alphaFadeEnd; } }
}
