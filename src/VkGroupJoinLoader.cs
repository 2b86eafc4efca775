/*
 * Asks the VK API to join a group, as a coroutine that yields each frame until the request
 * callback clears _isloading. The callback sets Error from the API or parse failure, or sets
 * Success from the response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkGroupJoinLoader
{
	public string Error { get; private set; }
	/// <summary>
	/// Join does not reset Success, so after an error it keeps the value from the previous call.
	/// </summary>
	public bool Success { get; private set; }

	private bool _isloading = false;
	public bool IsLoading
	{
		get { return _isloading; }
	}

	public IEnumerator Join(string groupId)
	{
		Error = null;
		_isloading = true;
		string url = string.Format("groups.join?group_id={0}", groupId);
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
		var javascriptDictionary = VkUnityPlugin.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		// Success is true only when the response is the number 1.
		Success = (1 == Convert.ToInt32(javascriptDictionary["response"]));
	}
}
