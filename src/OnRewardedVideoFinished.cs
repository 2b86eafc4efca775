/// <summary>
/// Handler signature taking the RewardedVideoShowResult of a rewarded video show.
/// </summary>
public delegate void OnRewardedVideoFinished(RewardedVideoShowResult result);
