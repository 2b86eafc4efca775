/// <summary>
/// Rewarded video source: WarmUp, availability, ShowVideo with finish callback, Name.
/// </summary>
public interface IRewardedVideoProvider
{
    void WarmUp();
    bool IsVideoAvailable { get; }
    bool ShowVideo(OnRewardedVideoFinished onVideoFinished);
    string Name { get; }
}
