// Stand-in for the Vungle, AdColony and Unity Ads SDKs (the rewarded-video networks behind the
// game's VungleProvider, AdColonyProvider and UnityAdsProvider): no network ever has a video ready.
public static class AdNetwork
{
    public static void Initialize(string network) { }

    public static bool IsVideoReady(string network) { return false; }

    public static bool ShowVideo(string network, System.Action<bool> onFinished) { return false; }
}
