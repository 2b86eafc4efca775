/// <summary>
/// Enumerates the screen kinds, from menu and gameplay through offers to VK screens.
/// </summary>
public enum ScreenType
{
    MainAndRestart,
    NoVideo,
    Main,
    CarSelect,
    Gameplay,
    Options,
    Result,
    SlotMachine,
    FreeGifts,
    LeaderBoard,
    VkLogin,
    VkFriendsRequest,
    OfferDonuts,
    OfferCarPack,
    CarPackList
}
