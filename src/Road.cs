/*
 * Defines a five-lane layout around a centre lane and keeps two road colliders ahead of the player
 * car. The colliders sit one spacing apart. When the car passes the switch distance, the near
 * collider jumps one spacing past the far one and the two references swap. Reset puts them back at
 * 0 and at one spacing.
 */
using UnityEngine;

public class Road : SingletonMonoBehaviour<Road>
{
    public const int LaneCount = 5;
    public const int LaneInCenter = 2;

    [SerializeField, Range(0f, 10f)]
    float laneWidth = 1f;

	public float LaneWidth { get { return laneWidth; } }

	[SerializeField]
	GameObject _colliderPrefab;

	GameObject _colliderNear;
	GameObject _colliderFar;
	float _colliderSwitchDistance;

    [SerializeField]
    float _distanceBetweenColliders = 200f;

    public void Reset()
	{
		_colliderNear.transform.position = new Vector3(0, 0, 0);
		_colliderFar.transform.position = new Vector3(0, 0, _distanceBetweenColliders);
		_colliderSwitchDistance = _distanceBetweenColliders;
	}

	void Awake()
	{
		_colliderNear = Instantiate (_colliderPrefab);
		_colliderFar = Instantiate (_colliderPrefab);

		_colliderNear.transform.parent = transform;
		_colliderFar.transform.parent = transform;
	}

	void Update ()
	{
        if (GamePlay.playerCar != null)
        {
            float carZ = GamePlay.playerCar.transform.position.z;

            // E.g. with spacing 200, passing z 200 moves the near collider to 400, where it
            // becomes the far one; passing 400 moves the other collider to 600.
            if (carZ > _colliderSwitchDistance)
            {
                _colliderSwitchDistance += _distanceBetweenColliders;
                _colliderNear.transform.position = new Vector3(0, 0, _colliderSwitchDistance);

                GameObject tmp = _colliderFar;
                _colliderFar = _colliderNear;
                _colliderNear = tmp;
            }
        }
	}

    public float GetLaneOffset(int laneIndex)
    {
        // NOTE positive values for right side

        laneIndex = ClampLaneIndex(laneIndex);
        // E.g. with width 1, lane 0 gives -2, lane 2 gives 0 and lane 4 gives 2; indices outside
        // the range are clamped first.
        return (laneIndex - LaneInCenter) * laneWidth;
    }

    public int ClampLaneIndex(int laneIndex)
    {
        return Mathf.Clamp(laneIndex, 0, LaneCount - 1);
    }

    /// <summary>
    /// Not clamped; offsets far from the centre return indices outside 0..4.
    /// </summary>
    public int GetLaneByOffset(float offset)
    {
        float cont = offset / laneWidth;
        // E.g. with width 1, an offset of 1.4 rounds to 1, which gives lane 3.
        return Mathf.RoundToInt(cont) + LaneInCenter;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        for (int laneIndex = 0; laneIndex < LaneCount; laneIndex++)
        {
            Gizmos.DrawCube(new Vector3(GetLaneOffset(laneIndex), 0f, 0f), new Vector3(0.05f, 0.05f, 5f));
        }
    }
}
