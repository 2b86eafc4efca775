/*
 * Timer-typed counter: Awake sets the target to minutes times 60 plus seconds (2 min 30 s gives
 * 150), and progress is the stored total over it.
 */
using UnityEngine;

public class AchievementTimer : Achiev, IAchievCounter
{
	[SerializeField]
	int seconds;
	[SerializeField]
	int minutes;

	public AchievCounterType type { get { return AchievCounterType.Timer; } }
	public int Count { get; private set; }

	void Awake()
	{
		Count = seconds + minutes * 60;
	}

	public override float Progress()
	{
		return GetData() / Count;
	}

	public void OnChangeCount(int delta)
	{
		if (delta > 0)
			SaveData(delta);
	}
}
