/// <summary>
/// Leaderboard loading popup modes: loading shown, retry shown, or hidden.
/// </summary>
public enum LeaderBoardLoadingPopupState
{
    ShowLoading,
    ShowRetry,
    Hide
}
