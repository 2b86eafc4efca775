/// <summary>
/// Maps a ScreenType to the prefab name that ScreenController registers, so each string must match
/// a screen prefab's name exactly. Any type without a case here, such as MainAndRestart, returns
/// the empty default.
/// </summary>
public static class ScreenTypeConverter {
    public static string GetScreenName(ScreenType type) {
        // Returned unchanged for any type that has no case below.
        string value = string.Empty;
        switch (type) {
            case ScreenType.Main:
                value = "MainScreen";
                break;
            case ScreenType.CarSelect:
                value = "CarSelectScreen";
                break;
            case ScreenType.Gameplay:
                value = "GameplayScreen";
                break;
            case ScreenType.Options:
                value = "Options";
                break;
            case ScreenType.Result:
                value = "ResultScreen";
                break;
            case ScreenType.SlotMachine:
                value = "SlotMashine";
                break;
            case ScreenType.FreeGifts:
                value = "FreeGifts";
                break;
            case ScreenType.LeaderBoard:
                value = "Leaderboard";
                break;
            case ScreenType.VkLogin:
                value = "AccountLogIn";
                break;
            case ScreenType.VkFriendsRequest:
                value = "AddFriend";
                break;
            case ScreenType.NoVideo:
                value = "NoVideo";
                break;
            case ScreenType.OfferDonuts:
                value = "OfferDonuts";
                break;
            case ScreenType.OfferCarPack:
                value = "OfferCarPack";
                break;
            case ScreenType.CarPackList:
            value = "CarPackList";
            break;
        }
        return value;
    }
}
