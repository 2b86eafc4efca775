/// <summary>
/// The three kinds of VK leaderboard: score, level and points.
/// </summary>
public enum VkLeaderBoardType
{
    Score,
    Level,
    Points
}
