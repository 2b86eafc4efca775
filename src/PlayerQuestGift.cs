using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the quests: the simple ones in list order, or one forced by a fest. A completed quest
/// leaves a gift of Rewards.Quest donuts; after it is collected the widget shows the Rewards.Quest
/// timer, and when that ends the next quest starts.
/// </summary>
public class PlayerQuestGift : SingletonMonoBehaviour<PlayerQuestGift>, IHaveGift
{
    const string QuestIndexKey = "PlayerQuestGift_questIndex";
    const string GiftKey = "PlayerQuestGift_gift";

    public static event Action<PlayerQuest> OnCompleteQuest;

    [SerializeField]
    List<PlayerQuest> _quests = new List<PlayerQuest>();

    /// <summary>
    /// Shown with the timer while the next quest waits.
    /// </summary>
    [SerializeField, Localized]
    string _timerDescription = "Next quest in";

    PlayerQuest _currentQuest;
    bool _questLoaded;
    bool _showQuestInfo;
    ScreenController _screenController;

    /// <summary>
    /// Index in the simple quest list of the current simple quest; the list's count when all are
    /// done.
    /// </summary>
    int questIndex
    {
        get { return CachedKeyValueStorage.GetInt(QuestIndexKey); }
        set { CachedKeyValueStorage.SetInt(QuestIndexKey, value); }
    }

    /// <summary>
    /// Donuts waiting to be collected; 0 when there is no gift.
    /// </summary>
    int gift
    {
        get { return CachedKeyValueStorage.GetInt(GiftKey); }
        set { CachedKeyValueStorage.SetInt(GiftKey, value); }
    }

    /// <summary>
    /// Read from storage on first use, unless a quest was started before that.
    /// </summary>
    public PlayerQuest currentQuest
    {
        get
        {
            if (!_questLoaded)
            {
                _questLoaded = true;
                int index = questIndex;
                _currentQuest = index >= 0 && index < _quests.Count ? _quests[index] : null;
            }
            return _currentQuest;
        }
    }

    public bool isExistSimpleQuest
    {
        get { return _quests.Exists(q => q != null && !q.isComplete); }
    }

    public bool isEnableGift
    {
        get { return gift > 0; }
    }

    public int donutsGift
    {
        get { return gift; }
    }

    /// <summary>
    /// Starts the given quest, or with none the first simple quest not yet complete. Progress is
    /// kept per quest, so a quest started again goes on where it stopped.
    /// </summary>
    public void StartNewQuest(PlayerQuest quest = null)
    {
        _questLoaded = true;
        if (quest == null)
        {
            int index = _quests.FindIndex(q => q != null && !q.isComplete);
            questIndex = index >= 0 ? index : _quests.Count;
            quest = index >= 0 ? _quests[index] : null;
        }
        else if (_quests.Contains(quest))
        {
            questIndex = _quests.IndexOf(quest);
        }
        _currentQuest = quest;
        Debug.Log("StartNewQuest " + (quest ? quest.name : "none"));
    }

    /// <summary>
    /// Only the current quest counts, and only while no gift waits and the quest timer has ended.
    /// </summary>
    public bool IsCounting(PlayerQuest quest)
    {
        return quest == currentQuest && !quest.isComplete && !isEnableGift && Rewards.Quest.IsRewardReady;
    }

    public void NotifyComplete(PlayerQuest quest)
    {
        gift = Rewards.Quest.Donuts;
        Debug.LogFormat("Quest {0} complete. gift {1} donuts", quest.name, gift);
        if (OnCompleteQuest != null)
        {
            OnCompleteQuest(quest);
        }
    }

    public void Collect()
    {
        if (isEnableGift)
        {
            Debug.LogFormat("Collect quest gift. add {0} donuts ", donutsGift);
            SingletonMonoBehaviour<PlayerProfile>.instance.ChangeDonuts(donutsGift, true);
            gift = 0;
            // the next quest starts when this timer ends
            Rewards.Quest.NextReward();
        }
        else
        {
            Debug.LogError("Collect. PlayerQuestGift is not enable!!!");
        }
    }

    public string ToStringTimer()
    {
        return Rewards.Quest.TimeToRewardNiceString;
    }

    void Start()
    {
        StartCoroutine(WaitScreenControllerAndInit());
    }

    /// <summary>
    /// ScreenController may come later; its first screen may already be selected by then.
    /// </summary>
    IEnumerator WaitScreenControllerAndInit()
    {
        while (ScreenController.instance == null)
        {
            yield return null;
        }

        _screenController = ScreenController.instance;
        _screenController.onScreenSelect += OnScreenSelect;
        if (ScreenController.isInited)
        {
            OnScreenSelect(_screenController.currentScreen);
        }
    }

    void OnDestroy()
    {
        if (_screenController)
        {
            _screenController.onScreenSelect -= OnScreenSelect;
        }
    }

    void OnScreenSelect(IScreen screen)
    {
        _showQuestInfo = screen && screen.showQuestInfo;
        UpdateWidget();
    }

    void Update()
    {
        // A finished quest gives way to the next one once its gift is taken and the timer is over.
        var quest = currentQuest;
        if (quest && quest.isComplete && !isEnableGift && Rewards.Quest.IsRewardReady)
        {
            StartNewQuest();
        }
        UpdateWidget();
    }

    /// <summary>
    /// Complete while a gift waits, Timer while the next quest waits, otherwise the progress of the
    /// current quest. Hidden on screens without quest info and when there is no quest.
    /// </summary>
    void UpdateWidget()
    {
        if (!_screenController)
        {
            return;
        }
        var widget = _screenController.widgetQuest;
        if (!widget)
        {
            return;
        }

        var quest = currentQuest;
        if (!_showQuestInfo || !quest)
        {
            widget.Hide();
        }
        else if (isEnableGift)
        {
            widget.Show(WidgetQuestItem.State.Complete, quest.progressText, quest.description, 1f, quest.icon);
        }
        else if (!Rewards.Quest.IsRewardReady)
        {
            widget.Show(WidgetQuestItem.State.Timer, Rewards.Quest.TimeToRewardNiceString, _timerDescription, 0f, quest.icon);
        }
        else
        {
            widget.Show(WidgetQuestItem.State.Progress, quest.progressText, quest.description, quest.percentProgress, quest.icon);
        }
    }
}
