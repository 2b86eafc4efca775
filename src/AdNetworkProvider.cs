using UnityEngine;

/// <summary>
/// Rewarded videos from an ad network's SDK, named after the provider ("Vungle" for
/// VungleProvider). The SDK may answer on another thread, so the result is kept and handed to the
/// caller in the next Update, on the main thread.
/// </summary>
public abstract class AdNetworkProvider<T> : RewardedVideoProvider<T> where T : MonoBehaviour
{
    readonly object _lock = new object();
    OnRewardedVideoFinished _onVideoFinished;
    bool _hasResult;
    RewardedVideoShowResult _result;

    public override void WarmUp()
    {
        AdNetwork.Initialize(Name);
    }

    public override bool IsVideoAvailable
    {
        get { return AdNetwork.IsVideoReady(Name); }
    }

    /// <summary>
    /// Returns false when the video does not start; the callback then never comes.
    /// </summary>
    public override bool ShowVideo(OnRewardedVideoFinished onVideoFinished)
    {
        _onVideoFinished = onVideoFinished;
        if (AdNetwork.ShowVideo(Name, OnAdFinished))
        {
            return true;
        }
        _onVideoFinished = null;
        return false;
    }

    /// <summary>
    /// A video watched to the end is a success; a video closed early is cancelled.
    /// </summary>
    void OnAdFinished(bool completed)
    {
        lock (_lock)
        {
            _result = completed ? RewardedVideoShowResult.Succeeded : RewardedVideoShowResult.Cancelled;
            _hasResult = true;
        }
    }

    void Update()
    {
        OnRewardedVideoFinished callback;
        lock (_lock)
        {
            if (!_hasResult)
            {
                return;
            }
            _hasResult = false;
            callback = _onVideoFinished;
            _onVideoFinished = null;
        }
        if (callback != null)
        {
            callback(_result);
        }
    }
}
