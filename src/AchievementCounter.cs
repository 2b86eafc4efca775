/*
 * Counter achievement: positive deltas add to its stored total, and progress is that total over
 * the target, so 30 of 50 gives 0.6.
 */
using UnityEngine;

public class AchievementCounter : Achiev, IAchievCounter
{
	[SerializeField]
	int count;
	[SerializeField]
	AchievCounterType _type;
	public AchievCounterType type { get { return _type; } }
	public int Count { get { return count; } }

	public void OnChangeCount(int delta)
	{
		if (delta > 0)
			SaveData(delta);
	}

	public override float Progress()
	{
		return GetData() / count;
	}
}
