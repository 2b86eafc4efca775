/*
 * One-shot achievement: each Unlock adds 1 to the stored total, which is also its progress.
 */
using UnityEngine;

public class AchievementSimple : Achiev, IAchievSimple
{
	public void Unlock()
	{
		SaveData(1f);
	}

	public override float Progress()
	{
		return GetData();
	}
}
