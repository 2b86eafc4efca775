/*
 * Loads one page of the user's friends from the VK API as a coroutine. Load sends friends.get,
 * sorted by name with photo_200, and yields each frame until the callback clears _isloading. The
 * callback sets Error, or replaces VkUserList with the parsed page and sets TotalFriedsCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkFriendsLoader
{
	public List<VkUnityPlugin.VKUser> VkUserList { get; private set; }
	public int TotalFriedsCount { get; private set; }
	public string Error { get; private set; }

	private bool _isloading = false;
	public bool IsLoading
	{
		get { return _isloading; }
	}

	public IEnumerator Load(int count, int offset)
	{
		Error = null;
		_isloading = true;
		// count and offset page through the list, so count 20 with offset 40 asks for friends 41
		// to 60.
		string url = string.Format("friends.get?order=name&count={0}&offset={1}&fields=photo_200", count, offset);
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
					catch(Exception e)
					{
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

	void ParseResponse(string response)
	{
		VkUserList = new List<VkUnityPlugin.VKUser>();
		var javascriptDictionary = VkUnityPlugin.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		javascriptDictionary = javascriptDictionary["response"] as Dictionary<string, object>;
		// This is the server's total, not the number of friends in this page.
		TotalFriedsCount = Convert.ToInt32(javascriptDictionary["count"]);

		List<object> items = (List<object>)javascriptDictionary["items"];
		foreach (object item in items)
		{
			var user = VkUnityPlugin.VKUser.Deserialize(item);
			VkUserList.Add(user);
		}
	}
}
