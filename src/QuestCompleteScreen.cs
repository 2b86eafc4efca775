/*
 * Shown when a quest is complete: activation displays the current quest's large texture and
 * re-enables the donuts button. A click disables that button; if the gift is enabled it plays the
 * gift animation, collects at once and waits until the animation ends, then switches to
 * ResultScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestCompleteScreen : IScreen
{
    [SerializeField]
    private UIButton donutsBtn;

    [SerializeField]
    private UITexture questIcon;

    [SerializeField]
    private FreeGiftController2d giftController2d;

    private void Awake()
    {
        donutsBtn.onClick.Add(new EventDelegate(AddDonuts));
    }

    protected override void OnActivateStart()
    {
        PlayerQuest prize = PlayerQuestGift.instance.currentQuest;
        // With no current quest the icon is cleared rather than keeping a previous quest's
        // texture.
        questIcon.mainTexture = prize ? prize.bigTexture : null;

        donutsBtn.isEnabled = true;
    }

    private void AddDonuts()
    {
        // Stops any earlier run so two collection sequences never overlap.
        StopAllCoroutines();
        StartCoroutine(_AddDonuts());
    }

    private IEnumerator _AddDonuts()
    {
        donutsBtn.isEnabled = false;

        if (PlayerQuestGift.instance.isEnableGift)
        {
            giftController2d.Play(PlayerQuestGift.instance.donutsGift);

            // The reward is collected while the animation is still playing; the loop below only
            // delays the switch to ResultScreen.
            PlayerQuestGift.instance.Collect();

            while (giftController2d.isPlaying)
            {
                yield return null;
            }
        }

        ScreenController.instance.SelectScreen<ResultScreen>(true);
    }
}
