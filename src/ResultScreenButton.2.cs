/*
 * Defines the result-screen buttons. Each subclass reports its ButtonType and reads player
 * singletons to decide whether it is enabled. Clickable buttons log a statistics event with value
 * 100 on click and 0 on skip, then open a screen or the store. The free-gift and quest-reward
 * buttons both open FreeGiftScreen, so each must first write its own model into the shared static
 * giftModel. The timer and donut-count buttons cannot be clicked and poll every LateUpdate; once
 * their own condition turns false, they call NotifyChangeType to hand over to their clickable
 * counterpart type.
 */
using UnityEngine;

public class ResultScreenButtonFreeGift : ResultScreenButton {
    public override ButtonType type {
        get { return ButtonType.FreeGiftEnable; }
    }

    public override bool isEnable {
        get { return SingletonMonoBehaviour<PlayerFreeGift>.instance.isEnableGift; }
    }

    public override void OnClick() {
        StatisticsManager.LogEvent(StatisticsAction.PressFreeGift, StatisticsCategory.UserAction, string.Empty, 100);

        // Must happen before the screen switch, because ResultScreenButtonQuestReward writes the
        // quest model into the same static field.
        FreeGiftScreen.giftModel = SingletonMonoBehaviour<PlayerFreeGift>.instance;
        SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<FreeGiftScreen>();
    }
    public override void OnSkip() {
        StatisticsManager.LogEvent(StatisticsAction.PressFreeGift, StatisticsCategory.UserAction, string.Empty, 0);
    }
}

public class ResultScreenButtonQuestReward : ResultScreenButton {
    public override ButtonType type {
        get { return ButtonType.QuestRewardEnable; }
    }

    public override bool isEnable {
        get { return SingletonMonoBehaviour<PlayerQuestGift>.instance.isEnableGift; }
    }

    public override void OnClick() {
        StatisticsManager.LogEvent(StatisticsAction.PressQuestReward, StatisticsCategory.UserAction, string.Empty, 100);
        // Overwrites whatever model the free-gift button left in the shared static field, so
        // FreeGiftScreen shows quest gifts.
        FreeGiftScreen.giftModel = SingletonMonoBehaviour<PlayerQuestGift>.instance;
        SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<FreeGiftScreen>();
    }
    public override void OnSkip() {
        StatisticsManager.LogEvent(StatisticsAction.PressQuestReward, StatisticsCategory.UserAction, string.Empty, 0);
    }
}

public class ResultScreenButtonRateUs : ResultScreenButton {
    #region implemented abstract members of ResultScreenButton

    public override bool isEnable {
        get { return SingletonMonoBehaviour<PlayerRateUs>.instance.isEnable; }
    }

    public override ButtonType type {
        get { return ButtonType.RateUs; }
    }

    public override void OnClick() {
        StatisticsManager.LogEvent(StatisticsAction.PressRateUs, StatisticsCategory.UserAction, string.Empty, 100);

        // The error is only logged, so in the editor execution still goes on to open the URL and
        // mark the app as rated.
        if (Application.isEditor) {
            Debug.LogError("RateUs is not implemented in editor");
        }
        string appId = Application.bundleIdentifier;
        Application.OpenURL(string.Format("market://details?id={0}", appId));
        // Set as soon as the store is opened; nothing confirms that a rating was actually left.
        SingletonMonoBehaviour<PlayerRateUs>.instance.isRated = true;
    }
    public override void OnSkip() {
        StatisticsManager.LogEvent(StatisticsAction.PressRateUs, StatisticsCategory.UserAction, string.Empty, 0);
    }
    #endregion
}

public class ResultScreenButtonWinPrize : ResultScreenButton {
    [SerializeField]
    private Animator iconAnimator;

    public override bool isEnable {
        // The checks run in order: without enough donuts it is always off; a required car that is
        // still locked turns it on; otherwise it is on only while at least one car remains locked
        // for the quiz.
        get {
            if (!PlayerPrize.isEnoughDonuts) return false;
            if (!string.IsNullOrEmpty(PlayerPrize.needOpenCar) &&
                SingletonMonoBehaviour<PlayerProfile>.instance.IsCarLocked(PlayerPrize.needOpenCar)) {
                return true;
            }
            return SingletonMonoBehaviour<PlayerProfile>.instance.NumLockedCarsForQuiz() > 0;
        }
    }

    public override ButtonType type {
        get { return ButtonType.WinPrize; }
    }

    public override void OnClick() {
        StatisticsManager.LogEvent(StatisticsAction.PressWinPrize, StatisticsCategory.UserAction, string.Empty, 100);
        SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<SlotMachineScreen>();
    }
    public override void OnSkip() {
        StatisticsManager.LogEvent(StatisticsAction.PressWinPrize, StatisticsCategory.UserAction, string.Empty, 0);
    }

    /// <summary>
    /// Pushes the current donut count into the icon animator's "donuts" parameter every frame, so
    /// the animator can pick its state from the number; this is skipped when no animator is
    /// assigned.
    /// </summary>
    private void Update() {
        if (iconAnimator) {
            iconAnimator.SetInteger("donuts", PlayerPrize.donutsForPrize);
        }
    }
}

public class ResultScreenButtonWinPrizeDonutCount : ResultScreenButton {
    [SerializeField]
    private UILabel donutsTxt;

    public override bool isEnable {
        // This is the exact opposite of the first check in ResultScreenButtonWinPrize.isEnable, so
        // only one of the two can be enabled at a time.
        get { return !PlayerPrize.isEnoughDonuts; }
    }

    public override ButtonType type {
        get { return ButtonType.WinPrizeDonutCount; }
    }

    public override bool isClickable {
        get { return false; }
    }

    #region Unity lifecycle
    /// <summary>
    /// Runs in LateUpdate and does nothing while the button is inactive. Once donuts are
    /// sufficient, it asks for the WinPrize type instead and stops updating the label.
    /// </summary>
    private void LateUpdate() {
        if (!isActive) {
            return;
        }
        if (!isEnable) {
            NotifyChangeType(ButtonType.WinPrize);
            return;
        }
        // Shows how many donuts are still missing; for example, a value of 3 is shown as "3".
        donutsTxt.text = PlayerPrize.donutsNeededForPrize.ToString();
    }
    #endregion
}

public class ResultScreenFreeGiftTimer : ResultScreenButton {
    [SerializeField]
    private UILabel timerTxt;

    #region implemented abstract members of ResultScreenButton
    public override bool isEnable {
        // The inverse of ResultScreenButtonFreeGift.isEnable: the timer is shown only while the
        // gift is not yet available.
        get { return !SingletonMonoBehaviour<PlayerFreeGift>.instance.isEnableGift; }
    }

    public override ButtonType type {
        get { return ButtonType.FreeGiftTimer; }
    }

    public override bool isClickable {
        get { return false; }
    }
    #endregion

    #region Unity lifecycle
    private void LateUpdate() {
        if (!isActive) {
            return;
        }
        // When the gift becomes available, the button switches to the FreeGiftEnable type and
        // leaves the label unchanged.
        if (!isEnable) {
            NotifyChangeType(ButtonType.FreeGiftEnable);
            return;
        }
        // Produces text such as "in " followed by the string that PlayerFreeGift.ToStringTimer
        // returns.
        timerTxt.text = string.Format("in {0}", SingletonMonoBehaviour<PlayerFreeGift>.instance.ToStringTimer());
    }
    #endregion
}
