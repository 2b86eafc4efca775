/// <summary>
/// Rewarded videos from Unity Ads, through its SDK.
/// </summary>
public class UnityAdsProvider : AdNetworkProvider<UnityAdsProvider>
{
}
