/*
 * Pushes nearby donuts outward. Boom finds the colliders within radius of this object and, for
 * each one whose object has a DonutAnimation, makes its rigidbody non-kinematic and applies an
 * explosion force with power and upward modifier up; with OnStart set, it fires in Start.
 */
using UnityEngine;

public class DonutsExplosion : MonoBehaviour
{
    public bool OnStart;
    public float radius = 5f;
    public float power = 10f;
    public float up = 3f;

    void Start()
    {
        if (OnStart)
            Boom();
    }

    public void Boom()
    {
        Debug.LogWarning("BOOM!");
        var pos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(pos, radius);
        foreach (var hit in colliders)
        {
            var donut = hit.GetComponent<DonutAnimation>();
            if (donut != null)
            {
                // The body is made non-kinematic first because forces have no effect on a
                // kinematic body.
                donut.cachedRigidbody.isKinematic = false;
                donut.cachedRigidbody.AddExplosionForce(power, pos, radius, up);
            }
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
