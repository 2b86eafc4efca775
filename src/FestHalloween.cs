/// <summary>
/// Halloween event that stores quest completion under its own key. On completion it unsubscribes,
/// hides the quest, and saves the flag; while the car is locked, it also names the car in
/// PlayerPrize.needOpenCar.
/// </summary>
public class FestHalloween : FestAbstract<FestHalloween>
{
	private const string halloweenQuestCompleteKey = "HalloweenQuestComplete";

	protected override bool IsQuestCompleted
	{
		get { return CachedKeyValueStorage.GetBool(halloweenQuestCompleteKey, false); }
		set { CachedKeyValueStorage.SetBool(halloweenQuestCompleteKey, value); }
	}

	protected override void OnQuestComplete()
	{
		quest.OnComplete -= OnQuestComplete;
		quest.gameObject.SetActive(false);
		IsQuestCompleted = true;

		if (SingletonMonoBehaviour<PlayerProfile>.instance.IsCarLocked(car.name))
		{
			PlayerPrize.needOpenCar = car.name;
		}
	}
}
