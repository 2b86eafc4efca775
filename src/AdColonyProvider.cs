/// <summary>
/// Rewarded videos from AdColony, through its SDK.
/// </summary>
public class AdColonyProvider : AdNetworkProvider<AdColonyProvider>
{
}
