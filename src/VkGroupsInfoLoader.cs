/*
 * Loads group details, with photo_200, for a set of ids through groups.getById. Load yields each
 * frame until the callback clears isLoading. The callback sets Error or rebuilds VkGroupList from
 * the response.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.playGenesis.VkUnityPlugin;
using VkUnityPlugin = com.playGenesis.VkUnityPlugin;

public class VkGroupsInfoLoader
{
	public List<VkUnityPlugin.VKGroup> VkGroupList { get; private set; }
	public string Error { get; private set; }

	/// <summary>
	/// This starts true, unlike the other loaders, so IsLoading reports true before the first Load.
	/// </summary>
	private bool isLoading = true;
	public bool IsLoading
	{
		get { return isLoading; }
	}

	public IEnumerator Load(IEnumerable<string> ids)
	{
		Error = null;
		isLoading = true;
		string url = string.Format("groups.getById?group_ids={0}&fields=photo_200", 
			string.Join(",", ids.ToArray()));
		var request = new VKRequest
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

				isLoading = false;
			}
		};
		VkApi.VkApiInstance.Call(request);

		while (isLoading)
		{
			yield return null;
		}
	}

	void ParseResponse(string response)
	{
		VkGroupList = new List<VkUnityPlugin.VKGroup>();
		var javascriptDictionary = VkUnityPlugin.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;

		// Here the response is a bare list, not an object holding count and items.
		List<object> items = (List<object>)javascriptDictionary["response"];
		foreach (object item in items)
		{
			var group = VkUnityPlugin.VKGroup.Deserialise(item);
			VkGroupList.Add(group);
		}
	}
}
