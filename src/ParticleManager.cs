/*
 * Plays pooled car spark particle effects at collision contacts. Awake fills a pool of stopped
 * copies of one particle prefab under this object, and the static ShowCarSparks overloads forward
 * to the singleton instance when one exists. Each spark takes a free pool entry, moves it to the
 * contact point, turns it to face the contact normal and plays it. When the pool has no stopped or
 * off-screen entry, the spark is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : SingletonMonoBehaviour<ParticleManager>
{
    #region Public functions

    public static void ShowCarSparks(Collision collision)
    {
        if(SingletonMonoBehaviour<ParticleManager>.instance != null)
        {
            SingletonMonoBehaviour<ParticleManager>.instance._ShowCarSparks(collision);
        }
    }

    public static void ShowCarSparks(Vector3 point, Vector3 normal, Transform parent = null)
    {
        if(SingletonMonoBehaviour<ParticleManager>.instance != null)
        {
            SingletonMonoBehaviour<ParticleManager>.instance._ShowCarSparks(point, normal, parent);
        }
    }

    #endregion Public functions

    [SerializeField] private ParticleSystem carSparks;
    /// <summary>
    /// When set, all contacts of one collision produce a single spark at a blended point instead of
    /// one per contact.
    /// </summary>
    [SerializeField] private bool carSparksOnePoint;
    [SerializeField] private int carSparksNum = 10;
    private List<ParticleSystem> carSparksParticles;

    #region Private functions

    void Awake()
    {
        carSparksParticles = MakeParticlesList(carSparks, carSparksNum);
    }

    #region List of particles

    private List<ParticleSystem> MakeParticlesList(ParticleSystem part, int num)
    {
        List<ParticleSystem> result = new List<ParticleSystem>();
        for (int i = 0; i < num; i++)
        {
            ParticleSystem copy = Object.Instantiate(part);
            copy.transform.parent = transform;
            copy.Stop(true);
            result.Add(copy);
        }
        return result;
    }

    /// <summary>
    /// Returns the first stopped system. Otherwise it reuses, after stopping it, the first one
    /// whose renderer bounds lie outside the main camera frustum. Returns null if every entry is
    /// playing and visible, and needs Camera.main to be set.
    /// </summary>
    private ParticleSystem GetFreeParticle(List<ParticleSystem> list)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

        foreach (ParticleSystem part in list)
        {
            if(part.isStopped == true)
            {
                return part;
            }

            if (GeometryUtility.TestPlanesAABB(planes, part.GetComponent<ParticleSystemRenderer>().bounds) == false)
            {
                /* If it is not visible we can just move it */
                part.Stop(true);
                return part;
            }
        }
        return null;
    }

    #endregion List of particles

    #region CarSparks

    private void _ShowCarSparks(Collision collision)
    {
        ContactPoint[] contacts = collision.contacts;
        if(contacts.Length == 0)
        {
            return;
        }
        // Each step halves the weight of earlier contacts: with three contacts, the first two get
        // a quarter each and the last gets half.
        if (carSparksOnePoint == true && contacts.Length > 0)
        {
            Vector3 point = contacts[0].point;
            Vector3 normal = contacts[0].normal;
            for (int i = 1; i < contacts.Length; i++)
            {
                point = Vector3.Lerp(point, contacts[i].point, 0.5f);
                normal = Vector3.Lerp(normal, contacts[i].normal, 0.5f);
            }
            _ShowCarSparks(point, normal, contacts[0].thisCollider.transform);
        }
        else
        {
            foreach (ContactPoint contact in contacts)
            {
                _ShowCarSparks(contact.point, contact.normal, contact.thisCollider.transform);
            }
        }
    }

    private void _ShowCarSparks(Vector3 point, Vector3 normal, Transform parent = null)
    {
        ParticleSystem part = GetFreeParticle(carSparksParticles);
        if (part)
        {
            // With a parent, the sparks follow the collider's transform, and the particle and this
            // manager's objects are passed to ReturnChildrenToPoolWhenDestroy.Wrap. Otherwise the
            // particle goes back under this manager.
            if (parent)
            {
                part.transform.parent = parent;
                ReturnChildrenToPoolWhenDestroy.Wrap(part.gameObject, this.gameObject);
            }
            else
            {
                part.transform.parent = transform;
            }

            part.transform.position = point;
            // The effect's forward axis points along the contact normal.
            part.transform.rotation = Quaternion.LookRotation(normal);
            part.Play(true);
        }
    }

    #endregion CarSparks

    #endregion Private functions
}
