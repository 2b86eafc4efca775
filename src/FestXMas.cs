/// <summary>
/// Christmas event that stores quest completion under its own key. On completion it unsubscribes,
/// hides the quest, and saves the flag; if the car is locked, it also sets PlayerPrize.needOpenCar.
/// </summary>
public class FestXMas : FestAbstract<FestXMas>
{
	private const string CachedKeyValueStorageKey = "FestXMasQuestComplete";

	protected override bool IsQuestCompleted
	{
		get { return CachedKeyValueStorage.GetBool(CachedKeyValueStorageKey, false); }
		set { CachedKeyValueStorage.SetBool(CachedKeyValueStorageKey, value); }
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
