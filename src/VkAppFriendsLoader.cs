/*
 * Fetches one page of the current user's friends through VkApi as a Unity coroutine and keeps the
 * parsed users, the total count and any error in properties. Load builds an apps.getFriendsList
 * request for invites or requests, then yields each frame until the request callback clears its
 * local flag. ParseResponse fills VkUserList and TotalFriedsCount from the JSON reply, and any
 * failure ends up in Error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.playGenesis.VkUnityPlugin;
using com.playGenesis.VkUnityPlugin.MiniJSON;

public class VkAppFriendsLoader
{
	private const string TypeInvite = "invite";

	private const string TypeRequest = "request";

    public List<VKUser> VkUserList { get; private set; }

    public int TotalFriedsCount { get;private set; }
	
	public string Error
	{
	    private set; get;
	}

	/// <summary>
	/// Because this is an iterator, the switch and its NotImplementedException run only on the
	/// first MoveNext, not when Load is called; Error is reset first so a value from an earlier
	/// load does not survive.
	/// </summary>
	public IEnumerator Load(VkRequestType vkRequestType, int count, int offset)
	{
		Error = null;
		var isLoad = true;
		var url = string.Empty;
		switch(vkRequestType)
		{
		        case VkRequestType.Invite:
					// For count 20 and offset 40 this gives
					// "apps.getFriendsList?extended=1&count=20&offset=40&type=invite&fields=photo_100".
					url = string.Format("apps.getFriendsList?extended={0}&count={1}&offset={2}&type={3}&fields=photo_100", 1, count, offset, TypeInvite);
			        break; 
		        case VkRequestType.Request:
					url = string.Format("apps.getFriendsList?extended={0}&count={1}&offset={2}&type={3}&fields=photo_100", 1, count, offset, TypeRequest);
			        break;
		        default:
                    throw new NotImplementedException("Haven't implementation for " + vkRequestType.ToString());
		}
	    var request = new VKRequest
	    {       
            url = url,
            CallBackFunction = r =>
            {
                
                // An API error leaves VkUserList and TotalFriedsCount as they were from the
                // previous load; only Error changes.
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
                    catch (System.Exception ex)
                    {
                        Error = ex.Message;
                    }
                }
                isLoad = false;
            }
	    };
		VkApi.VkApiInstance.Call(request,false);
        
        // Yields once per frame for as long as the callback has not run; the loop ends only when
        // the callback sets isLoad to false.
        while (isLoad)
	    {
            yield return null;
	    }
    }

    /// <summary>
    /// Expects {"response":{"count":N,"items":[...]}}; the list is replaced before parsing, so a
    /// failure partway leaves a partial list, and a missing key or wrong type throws into the
    /// caller's catch.
    /// </summary>
    private void ParseResponse(string response)
    {
		VkUserList = new List<VKUser>();
        var jsonObject = Json.Deserialize(response) as Dictionary<string, object>;
        jsonObject = jsonObject["response"] as Dictionary<string, object>;
		TotalFriedsCount = Convert.ToInt32(jsonObject["count"]);
        var items = (List<object>)jsonObject["items"];
        foreach (var item in items)
        {
            var vkUser = VKUser.Deserialize(item);
            VkUserList.Add(vkUser);
        }
    }
}
