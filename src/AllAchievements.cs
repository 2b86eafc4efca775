/*
 * Keeps one static list of every registered achievement and routes game events to them by
 * interface or type. When the key-value storage saves, it reports each completed achievement to
 * SocialHelper as its id mapped to 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllAchievements : MonoBehaviour
{
	/// <summary>
	/// Static, so registering needs no instance reference, and nothing here removes entries.
	/// </summary>
	static List<Achiev> achievements = new List<Achiev>();

	public static void AddAchiev(Achiev achiev)
	{
		if (!achievements.Contains(achiev))
		{
			achievements.Add(achiev);
		}
	}

	protected void OnEnable()
	{
		CachedKeyValueStorage.OnSave += CheckAchievements;
	}

	protected void OnDisable()
	{
		CachedKeyValueStorage.OnSave -= CheckAchievements;
	}

	void CheckAchievements()
	{
		Debug.LogWarning("CheckAchievements");
		var achd = new Dictionary<string, float>();
		foreach (var achiev in achievements)
		{
			// Progress is clamped and then compared to 1: 0.99 yields 0 and is left out, while 1
			// or more yields 100.
			var percentComplete = Mathf.Clamp01(achiev.Progress()) >= 1 ? 100 : 0;
			if (achiev.id == string.Empty)
			{
				Debug.LogError(achiev.name + " bad id!");
			}
			else if (percentComplete > 0)
			{
				// Two completed achievements with the same id make Add throw.
				achd.Add(achiev.id, percentComplete);
			}
		}

		if (SocialHelper.instance)
		{
			SocialHelper.instance.UpdateAchievements(achd);
		}
	}

	protected void _ChangeAchievementCounter(int delta, AchievCounterType type)
	{
		foreach (var achiev in achievements)
		{
			var counter = achiev as IAchievCounter;
			if (counter != null)
			{
				// Every counter of the type gets the delta, so all donut thresholds advance
				// together.
				if (counter.type == type)
				{
					counter.OnChangeCount(delta);
				}
			}
		}
	}

	public void UnlockCar(string carName)
	{
		foreach (var achiev in achievements)
		{
			var car = achiev as IAchievUnlockCar;
			if (car != null)
			{
				if (car.carId == carName)
				{
					car.Unlock(carName);
				}
			}
		}
	}

	public void ChangeDonutsCount(int delta)
	{
		_ChangeAchievementCounter(delta, AchievCounterType.Donuts);
	}

	public void UnlockQuestDistance(int limit)
	{
		UnlockQuest(AchievCounterType.Distance, limit);
	}

	public void UnlockQuestMoveBySides(int limit)
	{
		UnlockQuest(AchievCounterType.Slides, limit);
	}

	public void UnlockQuestTimer(int limit)
	{
		UnlockQuest(AchievCounterType.Timer, limit);
	}

	void UnlockQuest(AchievCounterType type, int limit)
	{
		foreach (var achiev in achievements)
		{
			var counter = achiev as IAchievCounter;
			// Only the first counter whose target equals the quest limit is credited, and it gets
			// the whole limit. A 500 quest adds 500 to the counter targeting 500, completing it at
			// once.
			if (counter != null && counter.type == type && counter.Count == limit)
			{
				counter.OnChangeCount(limit);
				break;
			}
		}
	}

	public void UnlockSimpleQuest()
	{
		foreach (var achiev in achievements)
		{
			var simpleQuest = achiev as AchievementSimpleQuest;
			if (simpleQuest != null)
			{
				simpleQuest.Unlock();
				break;
			}
		}
	}
}
