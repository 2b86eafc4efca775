/*
 * Runs a time-limited event as a singleton. Between startDate and endDate, both inclusive, it
 * offers the event car in the store and starts the event quest unless it is stored as completed.
 * While the car is still locked, it also shows the event screen. Once the window is over, whether
 * at Start or on any later frame, FinishFest undoes this and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class FestAbstract<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
	[SerializeField] protected DateTimeSimple startDate;
	[SerializeField] protected DateTimeSimple endDate;
	[SerializeField] protected PlayerQuest quest;
	[SerializeField] protected PlayerCar car;
	[SerializeField] protected IScreen screen;

	protected static DateTime now
	{
		get { return DateTime.Now; }
	}

	protected bool IsWorking
	{
		get
		{
			// Both bounds are rebuilt from the current year on every call, including each Update.
			return now.CompareTo(startDate.dateTime) >= 0 && now.CompareTo(endDate.dateTime) <= 0;
		}
	}

	protected abstract bool IsQuestCompleted { get; set; }


	private void Start()
	{
		if (IsWorking == false)
		{
			FinishFest();
			return;
		}

		car.canBuyInStore = true;

		if (IsQuestCompleted)
		{
			// An already completed quest skips the quest setup and goes straight to the subclass
			// completion handling.
			OnQuestComplete();
		}
		else
		{
			quest.gameObject.SetActive(true);
			quest.OnComplete += OnQuestComplete;
			SingletonMonoBehaviour<PlayerQuestGift>.instance.StartNewQuest(quest);
		}

		if (SingletonMonoBehaviour<PlayerProfile>.instance.IsCarLocked(car.name))
		{
			SingletonMonoBehaviour<ScreenController>.instance.AddScreen(screen);
            StartCoroutine(ShowAdvert());
        }
    }
    
    private IEnumerator ShowAdvert()
    {
        // Waits one physics step, then polls each frame until the main screen is current, so the
        // event screen opens only once the main menu is showing.
        yield return new WaitForFixedUpdate();

        MainScreen mainMenu = SingletonMonoBehaviour<ScreenController>.instance.GetScreen<MainScreen>();

        while (SingletonMonoBehaviour<ScreenController>.instance.currentScreen != mainMenu)
        {
            yield return null;
        }

        SingletonMonoBehaviour<ScreenController>.instance.SelectScreen(screen.name, true);
	}

	private void Update()
	{
		if (IsWorking == false)
		{
			FinishFest();
		}
	}

	protected abstract void OnQuestComplete();

	private void FinishFest()
	{
		StopAllCoroutines();

		car.canBuyInStore = false;

		// The gift system moves to a new quest only if this event's quest is still the current
		// one.
		if (SingletonMonoBehaviour<PlayerQuestGift>.instance.currentQuest == quest)
		{
			SingletonMonoBehaviour<PlayerQuestGift>.instance.StartNewQuest();
		}

		Destroy(gameObject);
	}
}
