/*
 * Pools traffic cars by CollisionType. The constructor instantiates maxCount inactive copies per
 * entry into one inactive list per type. Create moves a random inactive car of a type into the
 * active list, places it, resets its rigidbody and activates it. Destroy and DeactivateAll return
 * cars to the pool. One-time cars are added through AddSpecialTrafic and go to GameObjectPool on
 * return instead of the inactive lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrafficPool
{
    private List<Traffic>[] _inactiveLists;
    private List<Traffic> _activeList;
    private List<Traffic> _allObjects;


    public TrafficPool(Transform parent, List<TrafficGenerator.TrafficEntry> trafficeEntries)
    {
        _activeList = new List<Traffic>();

		// One inactive list per CollisionType value, indexed by the enum's integer value.
		_inactiveLists = new List<Traffic>[ EnumCount<Traffic.CollisionType>.Count ];

		for (int i = 0; i < _inactiveLists.Length; i++)
		{
			_inactiveLists[i] = new List<Traffic>();
		}

        _allObjects = new List<Traffic>();

        foreach (var entry in trafficeEntries)
        {
            for (var i = 0; i < entry.maxCount; i++)
            {
                var traffic = Object.Instantiate(entry.traffic);
                traffic.transform.parent = parent;
                // Cars are stored inactive, so OnEnable runs only when Create activates them.
                traffic.gameObject.SetActive(false);
                _inactiveLists[(int)traffic.collisionType].Add(traffic);
                // Only cars built here are tracked, so CleanUp destroys these and not the one-time
                // cars.
                _allObjects.Add(traffic);
            }
        }
    }

    public void DeactivateAll()
    {
        foreach (var car in _activeList)
        {
            car.gameObject.SetActive(false);

            // One-time cars go back to GameObjectPool, not to the inactive lists, as in Destroy.
            if (car.isOneTimeSpawnedCar)
            {
                GameObjectPool.Destroy<Traffic>(car);
                continue;
            }
            _inactiveLists[(int)car.collisionType].Add(car);
        }
        _activeList.Clear();
    }

    public void CleanUp()
    {
		for(int i = 0; i < _allObjects.Count; i++)
		{
			Object.DestroyImmediate(_allObjects[i].gameObject);
		}
    }

    public bool IsCanCreate(Traffic.CollisionType collisionType, Vector3 position)
    {
        // Checks only the stock for that type; position is not used.
        return _inactiveLists[(int) collisionType].Count != 0;
    }

    public Traffic Create(Traffic.CollisionType collisionType, Vector3 position)
    {
        var trafficList = _inactiveLists[(int)collisionType];
        if (trafficList.Count == 0)
        {
            return null;
        }
        // Picks a random inactive car, so different prefabs of one type get mixed.
        var index = UnityEngine.Random.Range(0, trafficList.Count);
        var traffic = trafficList[index];
        _inactiveLists[(int)collisionType].RemoveAt(index);

        _activeList.Add(traffic);

        traffic.transform.position = position;
        traffic.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

        traffic.GetComponent<CarController>().enabled = true;
        traffic.GetComponent<Rigidbody>().ResetCenterOfMass();
        traffic.GetComponent<Rigidbody>().ResetInertiaTensor();
        // Activation comes last, after position and physics are set, and it triggers
        // Traffic.OnEnable.
        traffic.gameObject.SetActive(true);

        return traffic;
    }

	/// <summary>
	/// One time spawn traffic
	/// </summary>
	public Traffic AddSpecialTrafic(Traffic traffic, Vector3 position)
	{
		traffic.transform.position = position;
		traffic.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

		traffic.GetComponent<CarController>().enabled = true;
		traffic.GetComponent<Rigidbody>().ResetCenterOfMass();
		traffic.GetComponent<Rigidbody>().ResetInertiaTensor();
		traffic.gameObject.SetActive(true);

        _activeList.Add (traffic);
		return traffic;
	}

	public void Destroy(Traffic traffic)
	{
        // A null car is ignored. Remove does nothing for a car that is not in the active list.
        if(traffic == null)
        {
            return;
        }

		_activeList.Remove(traffic);
        if(traffic.isOneTimeSpawnedCar)
        {
            traffic.gameObject.SetActive(false);
            GameObjectPool.Destroy<Traffic>(traffic);
        }
        else
        {
            _inactiveLists[(int)traffic.collisionType].Add(traffic);
            traffic.gameObject.SetActive(false);
        }
	}

	public int GetActiveCount(Traffic.CollisionType collisionType)
	{
        int trafficCount = 0;

        for (int i = 0; i < _activeList.Count; i++)
        {
            if(_activeList[i].collisionType == collisionType)
            {
                trafficCount ++;
            }
        }
        return trafficCount;
	}

    public List<Traffic> ActiveList
    {
        get { return _activeList; }
    }
}
