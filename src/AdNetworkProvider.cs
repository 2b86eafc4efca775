using UnityEngine;

/// <summary>
/// Rewarded videos from an ad network's SDK, named after the provider ("Vungle" for
/// VungleProvider).
/// </summary>
public abstract class AdNetworkProvider<T> : RewardedVideoProvider<T> where T : MonoBehaviour
{
    OnRewardedVideoFinished _onVideoFinished;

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
        OnRewardedVideoFinished callback = _onVideoFinished;
        _onVideoFinished = null;
        if (callback != null)
        {
            callback(completed ? RewardedVideoShowResult.Succeeded : RewardedVideoShowResult.Cancelled);
        }
    }
}
