/*
 * Turns player profile and quest events into achievement updates while the component is enabled. A
 * completed quest credits the counter matching its type and limit. Donut gains feed the donut
 * counters. Each car unlock credits that car and then re-checks fixed groups of car names. Car
 * unlocks that happen while the slot machine screen is showing are delayed by a coroutine.
 */
using UnityEngine;
using System.Collections;

public class AchievementController : MonoBehaviour
{
	[SerializeField]
	AllAchievements allAchievements;
	WaitForSeconds waitForSec;
	[SerializeField]
	float waitAfterUnlockCarSec = 2f;

	void Awake()
	{
		// Built once and reused by every delayed unlock, so later changes to the delay field have
		// no effect.
		waitForSec = new WaitForSeconds(waitAfterUnlockCarSec);
	}

	protected void OnEnable()
	{
		PlayerProfile.OnChangeDonuts += OnChangeDonuts;
		PlayerProfile.OnUnlockCar += OnUnlockCar;
		PlayerQuestGift.OnCompleteQuest += OnCompleteQuest;
	}

	protected void OnDisable()
	{
		PlayerProfile.OnChangeDonuts -= OnChangeDonuts;
		PlayerProfile.OnUnlockCar -= OnUnlockCar;
		PlayerQuestGift.OnCompleteQuest -= OnCompleteQuest;
	}

	void OnCompleteQuest(PlayerQuest quest)
	{
		if (quest is PlayerQuestDistance)
			allAchievements.UnlockQuestDistance(quest.limit);
		else if (quest is PlayerQuestMoveBySide)
			allAchievements.UnlockQuestMoveBySides(quest.limit);
		else if (quest is PlayerQuestPlayTime)
			allAchievements.UnlockQuestTimer(quest.limit);

		// Runs after every completed quest of any type, including types with no matching counter
		// above.
		if (!PlayerQuestGift.instance.isExistSimpleQuest)
			allAchievements.UnlockSimpleQuest();
	}

	void OnChangeDonuts(int delta)
	{
		// Negative deltas from spending are ignored, so donut counters only grow.
		if (delta > 0)
			allAchievements.ChangeDonutsCount(delta);
	}

	void OnUnlockCar(string carName)
	{
		bool activeCarSlotScreen = false;
		// Without a ScreenController instance the unlock is applied at once.
		if (ScreenController.instance && ScreenController.instance.currentScreen is SlotMachineScreen)
		{
			activeCarSlotScreen = true;
		}
		if (activeCarSlotScreen)
			StartCoroutine(WaitAndUnlockCar(carName));
		else
			OnUnlockCar_Impl(carName);
	}

	IEnumerator WaitAndUnlockCar(string carName)
	{
		yield return waitForSec;
		OnUnlockCar_Impl(carName);
	}

	void OnUnlockCar_Impl(string carName)
	{
		allAchievements.UnlockCar(carName);
		var profile = PlayerProfile.instance;
		bool unlockedAll = true;
		// Only cars marked canWinInQuiz count toward "all", and the first locked one ends the
		// scan.
		for (int i = 0; i < PlayerCarLibrary.instance.CarsPrefabs.Count; i++)
		{
			PlayerCar item = PlayerCarLibrary.instance.CarsPrefabs[i];
			if (item.canWinInQuiz)
			{
				if (profile.IsCarLocked(item.name))
				{
					unlockedAll = false;
					break;
				}
			}
		}
		
		if (unlockedAll)
			allAchievements.UnlockCar("all");

		// Group checks run on every car unlock, so a finished group is credited again each time.
		// These ids only have an effect if they equal the carId of an AchievementUnlockCar.
		if (!profile.IsCarLocked("bulldozer") && !profile.IsCarLocked("tracktor") && !profile.IsCarLocked("carabineri"))
			allAchievements.UnlockCar("village");
		if (!profile.IsCarLocked("amsterdam")
			&& !profile.IsCarLocked("ussr")
			&& !profile.IsCarLocked("california")
			&& !profile.IsCarLocked("korea")
			&& !profile.IsCarLocked("tokyo")
			&& !profile.IsCarLocked("hong")
			&& !profile.IsCarLocked("london")
			&& !profile.IsCarLocked("nyp")
			&& !profile.IsCarLocked("grt")
			&& !profile.IsCarLocked("beijing")
			&& !profile.IsCarLocked("telaviv"))
			allAchievements.UnlockCar("nation");
		if (!profile.IsCarLocked("bat") && !profile.IsCarLocked("modulla") && !profile.IsCarLocked("btf") && !profile.IsCarLocked("hoverboard") && !profile.IsCarLocked("jetcop") && !profile.IsCarLocked("schoolcop"))
			allAchievements.UnlockCar("spec");
		if (!profile.IsCarLocked("btr") && !profile.IsCarLocked("wats") && !profile.IsCarLocked("humm") && !profile.IsCarLocked("zau") && !profile.IsCarLocked("willey") && !profile.IsCarLocked("bigfoot"))
			allAchievements.UnlockCar("strong");
		if (!profile.IsCarLocked("lam") && !profile.IsCarLocked("lambo") && !profile.IsCarLocked("f01") && !profile.IsCarLocked("rca"))
			allAchievements.UnlockCar("super");
	}
}
