/*
 * Reports a player's score as secure app activity 2, in the same way VkSendLevelLoader reports
 * levels. Send loads a secure token if none is held, sends the request, and yields each frame
 * until the callback clears isLoad. Error stays null on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkSendScoreLoader
{
	public string Error { get; private set; }

	public IEnumerator Send(string userId, int score)
	{
		Error = null;
		bool isLoad = true;
		// Score 300 for user "42" gives user_id=42&activity_id=2&value=300.
		string url = string.Format("secure.addAppEvent?user_id={3}&activity_id={0}&value={1}&client_secret={2}", 2, score, VkUnityPlugin.VkApi.VkSetts.clientSecret, userId);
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
		object rspJds = javascriptDictionary["response"];
		// Any response other than 1 is treated as failure.
		if (Convert.ToInt32(rspJds) != 1)
		{
			Error = "Unknow error";
		}
	}
}
