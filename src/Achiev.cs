/*
 * Base achievement: on Start it joins the shared registry, and it keeps a running float total
 * stored under its object name plus id.
 */
using UnityEngine;

public class Achiev : MonoBehaviour
{
	public string id;
	string saveDataName;
	
	void Start()
	{
		saveDataName = name + id;
		AllAchievements.AddAchiev(this);
	}

	protected void SaveData(float val)
	{
		var currVal = CachedKeyValueStorage.GetFloat(saveDataName, 0);
		currVal += val;
		CachedKeyValueStorage.SetFloat(saveDataName, currVal);
	}

	protected float GetData()
	{
		return CachedKeyValueStorage.GetFloat(saveDataName, 0);
	}

	public virtual float Progress()
	{
		return 0;
	}
}
