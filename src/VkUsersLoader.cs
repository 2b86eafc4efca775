/*
 * Loads VK user profiles with photo_200, and defines VkUserWithLevel, the record built from JSON
 * by the leaderboard, score and level loaders. Load builds a users.get request and yields each
 * frame until the callback clears isLoad. The callback logs and stores an API error, or replaces
 * VkUserList with the parsed users. Deserialize fills each VkUserWithLevel field from its key when
 * present and uses a default otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkUsersLoader
{
	public List<VkUnityPlugin.VKUser> VkUserList { get; private set; }
	public string Error { get; private set; }

	public IEnumerator Load(IEnumerable<string> ids = null)
	{
		Error = null;
		bool isLoad = true;
		string url = string.Empty;
		// With null ids, no user_ids is sent, so the VK API answers with the token owner's own
		// profile.
		if (ids == null)
		{
			url = string.Format("users.get?fields=photo_200");
		}
		else
		{
			// An empty but non-null set still sends user_ids, with nothing after the equals sign.
			url = string.Format("users.get?user_ids={0}&fields=photo_200", string.Join(",", ids.ToArray()));
		}
		var request = new VkUnityPlugin.VKRequest
		{
			url = url,
			CallBackFunction = r =>
			{
				if (r.error != null)
				{
					Error = r.error.error_msg;
					Debug.Log("Vk user loading error " + r.error.error_msg);
				}
				else
				{
					try
					{
						ParseResponse(r.response);
					}
					catch (Exception e)
					{
						// A parse failure is stored but not logged, unlike an API error.
						Error = e.Message;
					}
				}
				isLoad = false;
			}
		};
		VkUnityPlugin.VkApi.VkApiInstance.Call(request);

		while (isLoad)
		{
			yield return null;
		}
	}

	void ParseResponse(string Response)
	{
		VkUserList = new List<VkUnityPlugin.VKUser>();
		var javascriptDictionary = VkUnityPlugin.MiniJSON.Json.Deserialize(Response) as Dictionary<string, object>;

		// The response is a bare list of user objects.
		List<object> items = (List<object>)javascriptDictionary["response"];
		foreach (object item in items)
		{
			var user = VkUnityPlugin.VKUser.Deserialize(item);
			VkUserList.Add(user);
		}
	}
}

public class VkUserWithLevel
{
	public long Id { get; set; }
	public int Level { get; set; }
	public int Points { get; set; }
	public int Score { get; set; }
	public string FirstName { get; set; }
	public string LastName { get; set; }

	/// <summary>
	/// Missing numeric keys give -1 and missing names give null. Points is never read, so it stays
	/// 0.
	/// </summary>
	public static VkUserWithLevel Deserialize(Dictionary<string, object> dataJSON)
	{
		var vkUserWithLevel = new VkUserWithLevel
		{
			Id = dataJSON.ContainsKey("id") ? Convert.ToInt64(dataJSON["id"]) : -1,
			Level = dataJSON.ContainsKey("level") ? Convert.ToInt32(dataJSON["level"]) : -1,
			Score = dataJSON.ContainsKey("score") ? Convert.ToInt32(dataJSON["score"]) : -1,
			FirstName = dataJSON.ContainsKey("first_name") ? (string)dataJSON["first_name"] : null,
			LastName = dataJSON.ContainsKey("last_name") ? (string)dataJSON["last_name"] : null,
		};

		// When there is no id key (or id is negative), user_id is used instead:
		// {"user_id":5,"level":3} gives Id 5, Level 3 and Score -1.
		if (vkUserWithLevel.Id < 0)
		{
			if (dataJSON.ContainsKey("user_id"))
				vkUserWithLevel.Id = Convert.ToInt64(dataJSON["user_id"]);
		}

		return vkUserWithLevel;
	}
}
