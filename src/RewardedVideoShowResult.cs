/// <summary>
/// The three outcomes a rewarded video show can report.
/// </summary>
public enum RewardedVideoShowResult
{
    Succeeded,
    Failed,
    Cancelled
}
