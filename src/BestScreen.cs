/*
 * The next button leads to the quest-complete screen when a quest gift is enabled, and to the
 * result screen otherwise.
 */
using UnityEngine;

public class BestScreen : IScreen
{
	[SerializeField]
	private UIButton next;

	private void Awake()
	{
		next.onClick.Add(new EventDelegate(NextScreen));
	}

	private void NextScreen()
	{
		if (SingletonMonoBehaviour<PlayerQuestGift>.instance.isEnableGift)
		{
			SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<QuestCompleteScreen>(true);
		}
		else
		{
			SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<ResultScreen>(true);
		}
	}
}
