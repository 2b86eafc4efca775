/*
 * Fetches app levels for several users through secure.getUserLevel, loading a secure token first
 * if none is held. Send yields each frame until the callback clears isLoad. The callback then sets
 * Error or rebuilds UserWithLevelList.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkUsersLevelLoader
{
	public string Error { get; private set; }
	public List<VkUserWithLevel> UserWithLevelList { get; private set; }

	public IEnumerator Send(IEnumerable<string> ids)
	{
		Error = null;
		bool isLoad = true;
		// The ids are comma-joined, so "1", "2" and "3" give user_ids=1,2,3.
		string url = string.Format("secure.getUserLevel?user_ids={0}&client_secret={1}", string.Join(",", ids.ToArray()), VkUnityPlugin.VkApi.VkSetts.clientSecret);
		if (string.IsNullOrEmpty(VkUnityPlugin.VkApi.CurrentToken.secure_token))
		{
			yield return VkUnityPlugin.VkApi.VkApiInstance.LoadSecureAccessToken();
			if (string.IsNullOrEmpty(VkUnityPlugin.VkApi.CurrentToken.secure_token))
			{
				Error = "can't load secure token";
				yield break;
			}
		}
	
		VkUnityPlugin.VKRequest request = new VkUnityPlugin.VKRequest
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
						Error = e.Message;
					}
				}

				isLoad = false;
			}
		};
		VkUnityPlugin.VkApi.VkApiInstance.Call(request, true);
		
		while (isLoad)
		{
			yield return null;
		}
	}

	void ParseResponse(string response)
	{
		var javascriptDictionary = VkUnityPlugin.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		// Each list element is an object read by VkUserWithLevel.Deserialize, so a missing id
		// falls back to user_id.
		var levelList = javascriptDictionary["response"] as List<object>;
		UserWithLevelList = new List<VkUserWithLevel>();
		foreach (var level in levelList)
		{
			UserWithLevelList.Add(VkUserWithLevel.Deserialize(level as Dictionary<string, object>));
		}
	}
}
