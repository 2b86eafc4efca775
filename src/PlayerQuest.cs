using System;
using UnityEngine;

/// <summary>
/// A quest with a target count. Progress is stored per quest name, grows only while PlayerQuestGift
/// counts this quest, and completes the quest once when it reaches the limit.
/// </summary>
public abstract class PlayerQuest : MonoBehaviour
{
    [SerializeField]
    Texture _icon;

    [SerializeField]
    Texture _bigTexture;

    public event Action OnComplete;

    public abstract int limit { get; }

    public abstract string description { get; }

    public Texture icon
    {
        get { return _icon; }
    }

    public Texture bigTexture
    {
        get { return _bigTexture; }
    }

    string progressKey
    {
        get { return "PlayerQuest_progress_" + name; }
    }

    public int progress
    {
        get { return CachedKeyValueStorage.GetInt(progressKey); }
        private set { CachedKeyValueStorage.SetInt(progressKey, value); }
    }

    public bool isComplete
    {
        get { return progress >= limit; }
    }

    public float percentProgress
    {
        get { return limit > 0 ? Mathf.Clamp01((float)progress / limit) : 1f; }
    }

    /// <summary>
    /// Progress out of the limit, e.g. "12/50".
    /// </summary>
    public string progressText
    {
        get { return string.Format("{0}/{1}", Mathf.Min(progress, limit), limit); }
    }

    protected bool isCounting
    {
        get
        {
            var gift = SingletonMonoBehaviour<PlayerQuestGift>.instance;
            return gift && gift.IsCounting(this);
        }
    }

    /// <summary>
    /// Ignored unless this quest is being counted. Reaching the limit raises OnComplete and then
    /// hands the quest to PlayerQuestGift for its reward.
    /// </summary>
    protected void AddProgress(int delta)
    {
        if (delta <= 0 || !isCounting)
        {
            return;
        }

        progress = Mathf.Min(progress + delta, limit);
        if (isComplete)
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
            SingletonMonoBehaviour<PlayerQuestGift>.instance.NotifyComplete(this);
        }
    }
}
