/*
 * Makes this tank explode when destroyed, and handles only collisions with Traffic. The explosion
 * runs for 1.8 s and applies CollisionWithTraffic to every traffic collider within boomRadius. It
 * then calls _onDestroy and returns the tank to the pool. During the blast, the effect is kept at
 * a constant z distance from the player's car.
 */
using UnityEngine;
using System.Collections;

public class GalaxyController : TankController
{
	[Header("Boom")]
	[SerializeField]
	private GameObject boomPrefab;
	[SerializeField]
	private float boomRadius;
    [SerializeField]
    private PlayerCameraShake _boomCameraShake;

	private bool _startBoom;
	private GameObject _boomFX;
	private float _deltaZ;

    protected override void OnCollisionEnter(Collision collision)
    {
        Traffic traffic = collision.gameObject.GetComponent<Traffic>();
        if(traffic != null)
        {
            CollisionWithTraffic(collision, traffic);
            return;
        }
    }

	protected override void Destoy ()
	{
		StartCoroutine (BoomAndDestroy());
	}

	private IEnumerator BoomAndDestroy()
	{
		_boomFX = CreateBoomFX();
		_deltaZ = _boomFX.transform.position.z - GamePlay.playerCar.transform.position.z;
		_startBoom = true;

		SoundManager.instance.PlaySfx2D(SoundEffect.GalaxyExplosion);
        GamePlay.playerCamera.AddCameraShake(_boomCameraShake);
        CreateBoomWave();

		yield return new WaitForSeconds (1.8f);
		_startBoom = false;

		if (_onDestroy != null)
		{
			_onDestroy ();
		}

		Destroy (_boomFX);
		GameObjectPool.Destroy (this);
	}

    void CreateBoomWave()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, boomRadius);
        foreach (Collider col in cols)
        {
            Traffic traffic = col.GetComponent<Traffic>();
            if(traffic != null)
            {
                // The normal points from the hit car toward the explosion centre.
                Vector3 normal = (transform.position - col.transform.position).normalized;

                CollisionWithTraffic(normal, traffic);
            }
        }
    }

	private GameObject CreateBoomFX()
	{
		// Parenting, then setting the prefab's local position, then unparenting places the effect
		// at the prefab's offset relative to this object and leaves it free in the world.
		Vector3 localPosition = boomPrefab.transform.localPosition;
		GameObject result = Instantiate (boomPrefab);
		result.transform.parent = transform;
		result.transform.localPosition = localPosition;
		result.transform.parent = null;

		return result;
	}

	public void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere (transform.position, boomRadius);
	}

	private void Update()
	{
		if (_startBoom && _boomFX != null)
		{
			// Adding the stored offset to the car's z keeps the effect at the same distance from
			// the player as they drive.
			_boomFX.transform.position = new Vector3(_boomFX.transform.position.x, _boomFX.transform.position.y,
				GamePlay.playerCar.transform.position.z + _deltaZ);
		}
	}

	/// <summary>
	/// Both OnDestroy and OnDisable remove a leftover effect if the object goes away mid-explosion.
	/// </summary>
	private void OnDestroy()
	{
		if(_boomFX != null)
			Destroy(_boomFX);
	}

	private void OnDisable()
	{
		if (_boomFX != null)
			Destroy(_boomFX);
	}
}
