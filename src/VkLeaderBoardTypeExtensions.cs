/// <summary>
/// Maps each leaderboard type to its lowercase API name, level, points or score; any other value
/// throws NotImplementedException.
/// </summary>
public static class VkLeaderBoardTypeExtensions
{
	public static string ToVkApiString(this VkLeaderBoardType vkLeaderBoardType)
	{
		switch(vkLeaderBoardType)
		{
		    case VkLeaderBoardType.Level:
				return "level";
		    case VkLeaderBoardType.Points:
			    return "points";
		    case VkLeaderBoardType.Score:
			    return "score";
		        default :
			        throw new System.NotImplementedException("Haven't implemtation for "+vkLeaderBoardType.ToString());
		}
	}
}
