/*
 * Fetches the app leaderboard from the VK API as a coroutine. Load clears Error, sends the
 * request, and yields each frame until the callback clears _isloading. The callback stores either
 * the API error message or the results of ParseResponse, which reads the total count and the
 * entries into VkUserWithLevel. When profiles are present, it copies their first and last names
 * onto those entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkAppLeaderboardLoader
{
	public string Error { get; private set; }
	public List<VkUserWithLevel> UserWithLevelList { get; private set; }
	public int Count { get; private set; }

	private bool _isloading = false;
	public bool IsLoading
	{
		get { return _isloading; }
	}

	public IEnumerator Load(VkLeaderBoardType vkLeaderBoardType, bool global)
	{
		Error = null;
		_isloading = true;

		// extended is fixed at 1 so that the response carries profiles with names, and global
		// becomes 1 or 0.
		string url = string.Format("apps.getLeaderboard?type={0}&global={1}&extended={2}", vkLeaderBoardType.ToVkApiString(), global ? 1 : 0, 1);

		var request = new VkUnityPlugin.VKRequest
		{
			url = url,
			CallBackFunction = r =>
			{
				if (r.error != null)
				{
					Error = r.error.error_msg;
				}
				else
				{
					try
					{
						ParseResponse(r.response);
					}
					catch (Exception e)
					{
						// Any parse failure, such as a missing key or a failed cast, becomes
						// Error, and loading still ends below.
						Error = e.Message;
					}
				}

				_isloading = false;
			}
		};
		VkUnityPlugin.VkApi.VkApiInstance.Call(request);

		while (_isloading)
		{
			yield return null;
		}
	}

	private void ParseResponse(string response)
	{
		Debug.Log("Vk app leaderboard " + response);
		var javascriptDictionary = VkUnityPlugin.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		var responseDic = javascriptDictionary["response"] as Dictionary<string, object>;

		Count = Convert.ToInt32(responseDic["count"]);
		UserWithLevelList = new List<VkUserWithLevel>();

		foreach (var item in responseDic["items"] as List<object>)
		{
			UserWithLevelList.Add(VkUserWithLevel.Deserialize(item as Dictionary<string, object>));
		}

		var profiles = new List<VkUnityPlugin.VKUser>();
		if (responseDic.ContainsKey("profiles"))
		{
			foreach (var item in responseDic["profiles"] as List<object>)
			{
				var user = VkUnityPlugin.VKUser.Deserialize(item as Dictionary<string, object>);
				profiles.Add(user);
			}

			// Names are paired with entries by position, not by id, so profile i names entry i.
			for (int i = 0; i < profiles.Count; ++i)
			{
				UserWithLevelList[i].LastName = profiles[i].last_name;
				UserWithLevelList[i].FirstName = profiles[i].first_name;
			}
		}
	}
}
