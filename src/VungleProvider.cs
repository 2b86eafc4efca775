/// <summary>
/// Rewarded videos from Vungle, through its SDK.
/// </summary>
public class VungleProvider : AdNetworkProvider<VungleProvider>
{
}
