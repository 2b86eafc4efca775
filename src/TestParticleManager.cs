/*
 * From start, calls ParticleManager.ShowCarSparks at the origin every five seconds, without end.
 */
using System.Collections;
using UnityEngine;

public class TestParticleManager : MonoBehaviour
{
	private IEnumerator Start()
	{
		while (true)
		{
			ParticleManager.ShowCarSparks(Vector3.zero, Vector3.zero, null);

			yield return new WaitForSeconds(5f);
		}
	}
}
