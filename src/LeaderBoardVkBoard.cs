/*
 * Converts friend score data into list entries and fills the list, then finds the signed-in user
 * by id to fill a separate row with that user's own place. The place is the list index plus one,
 * so the data order is used as the ranking order. If the user isn't in the list, the row is
 * cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderBoardVkBoard : MonoBehaviour
{
    private const string AnimatorButtonOnKey = "ButtonOn";

	[SerializeField]
	private LeaderBoardListNames usersList;

	[SerializeField]
	private LeaderBoardUserStats userStats;

	[SerializeField]
	private VkLeaderBoardType leaderBoardType;

	[SerializeField]
	private Animator animatorLeaderboardFriendsSwitchButton;

	[SerializeField]
	private Animator animatorLeaderboardGlobalSwitchButton;

	public void SetUsers(List<FBUserScoreData> friendsData)
	{
		var vkUsers = new List<VkUserWithLevel>();

		for(int i = 0; i < friendsData.Count; i++)
		{
			var userInfo = friendsData[i];
			var vkUserInfo = new VkUserWithLevel();

			vkUserInfo.FirstName = userInfo.name;
			vkUserInfo.Score = (int)userInfo.score;

			vkUsers.Add(vkUserInfo);

		}

		usersList.SetUsers(vkUsers);

		var currentUserId = SocialHelper.Get<SocialFacebook>().UserId;
		var myPositionIndex = friendsData.FindIndex(a => a.id == currentUserId);
		if (myPositionIndex >= 0)
		{
			var userInfo = friendsData[myPositionIndex];
			userStats.SetStat(userInfo.name, myPositionIndex + 1, (int)userInfo.score);
		}
		else
		{
			userStats.SetEmpty();
		}
	}
}
