/*
 * Loads one user's app score through apps.getScore, as a coroutine that yields each frame until
 * the callback clears isLoad. The callback sets Error or replaces UserWithLevel with the parsed
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkUserScoreLoader
{
	public string Error { get; private set; }
	public VkUserWithLevel UserWithLevel { get; private set; }

	public IEnumerator Load(string id)
	{
		Error = null;
		bool isLoad = true;
		string url = string.Format("apps.getScore?user_id={0}", id);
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
		VkUnityPlugin.VkApi.VkApiInstance.Call(request);

		while (isLoad)
		{
			yield return null;
		}
	}

	void ParseResponse(string response)
	{
		var javascriptDictionary = VkUnityPlugin.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		var responseDic = javascriptDictionary["response"] as Dictionary<string, object>;
		// The response is a single object. Fields missing from it come back as -1 or null from
		// VkUserWithLevel.Deserialize.
		UserWithLevel = VkUserWithLevel.Deserialize(responseDic);
	}
}
