/*
 * Unity component that drives VKWrapper and receives its JSON replies through vkPluginResponse.
 * Each public entry point first calls Wrapper.init with the app id, version "5.33" and this
 * GameObject's name, then starts the action. Callbacks for login and for friend invites or
 * requests are held in fields until a reply with a matching action arrives, then invoked once and
 * cleared. InviteFriend and RequestFriend are coroutines that wait on the _waitFriendInnvite flag
 * set back to false by vkPluginResponse.
 */
using UnityEngine;
using System.Collections;
using System;
using com.playGenesis.VkUnityPlugin;
using com.playGenesis.VkUnityPlugin.MiniJSON;
using System.Collections.Generic;

[ExecuteInEditMode]
public class VkManagerComponent : MonoBehaviour, IVkManager
{
    const string Success = "success";
    public IVKWrapper Wrapper = new VKWrapper();
    /// <summary>
    /// Set in both Awake and Start, so with several such components the last one to run either
    /// method is the one stored.
    /// </summary>
    public static IVkManager Instance;

    /// <summary>
    /// Invite and request share one flag and one callback, so a second call before the reply
    /// replaces the first callback.
    /// </summary>
    bool _waitFriendInnvite;
    Action<bool> _onVkFriendInvited;
    Action<bool, string> _onLogInResult;

    public string Error { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {        
		Instance = this;
    }

	public void LogOut()
	{
		Wrapper.logout ();
	}


	public bool IsLogined() {
		
		// Runs init before the synchronous query, so this object's name becomes the stored
		// callback name.
		Wrapper.init (VkApi.VkSetts.VkAppId, "5.33",gameObject.name);    
		return Wrapper.isLoggedIn();
	}
    
    public IEnumerator InviteFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onVkFriendInvited)
    {
		Wrapper.init (VkApi.VkSetts.VkAppId, "5.33",gameObject.name);    
        _onVkFriendInvited = onVkFriendInvited;
        int vkUserIdParsed = 0;
        // A non-numeric id such as "abc" reports false at once and ends the coroutine without
        // sending anything.
        if (!int.TryParse(vkUserId, out vkUserIdParsed))
        {
            if (_onVkFriendInvited != null)
            {
                _onVkFriendInvited(false);
            }
            yield break;
        }

        _waitFriendInnvite = true;
        Wrapper.sendInvitation(vkUserIdParsed,inviteText,requestName,inviteKey);
        
        // Waits one frame at a time until a reply with action invite_friends or request_to_friends
        // clears the flag.
        while (_waitFriendInnvite)
        {
            yield return new WaitForEndOfFrame();
        }
        
    }

    /// <summary>
    /// Same flow as InviteFriend but sends through sendRequest.
    /// </summary>
    public IEnumerator RequestFriend(string vkUserId, string inviteText, string requestName, string inviteKey, Action<bool> onVkFriendInvited)
    {
		Wrapper.init (VkApi.VkSetts.VkAppId, "5.33",gameObject.name);    
        _onVkFriendInvited = onVkFriendInvited;
        int vkUserIdParsed = 0;
        if (!int.TryParse(vkUserId, out vkUserIdParsed))
        {
            if (_onVkFriendInvited != null)
            {
                _onVkFriendInvited(false);
            }
            yield break;
        }	

        _waitFriendInnvite = true;
        Wrapper.sendRequest(vkUserIdParsed,inviteText,requestName,inviteKey);
        while (_waitFriendInnvite)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The callback is stored before init and login run, so a reply arriving at any later point
    /// finds it.
    /// </summary>
    public void LogIn(Action<bool, string> onLogInResult)
    {
        _onLogInResult = onLogInResult;

		Wrapper.init (VkApi.VkSetts.VkAppId, "5.33",gameObject.name);    

		Wrapper.login ();
    }

    /// <summary>
    /// The reply must be a JSON object with string fields action, status and result; success means
    /// status is exactly "success".
    /// </summary>
    public void vkPluginResponse(string jsonMessage)
    {
        Debug.Log("VK Plugin Response: " + jsonMessage);
        Dictionary<string, object> decoded = null;
        try
        {
            decoded = Json.Deserialize(jsonMessage) as Dictionary<string, object>;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            if (_onLogInResult != null)
            {
                _onLogInResult(false, string.Empty);
                _onLogInResult = null;
            }
            if (_onVkFriendInvited != null)
            {
                _onVkFriendInvited(false);
                _onVkFriendInvited = null;
            }
            return;
        }
        var action = (string)decoded["action"];
        var resultStatus = (string)decoded["status"];
        var isSuccess = resultStatus == Success;
        var result = (string)decoded["result"];

        if (isSuccess)
        {
            Error = null;
        }
        else
        {
            // On failure Error holds the result text; on success Error is cleared.
            Error = result;
        }

        switch (action)
        {
            case "login":
                if (_onLogInResult != null)
                {
                    if (isSuccess)
                    {
                        // For login the result field is itself JSON; if it cannot be read the
                        // callback gets false with an empty string, otherwise true with its
                        // accessToken.
                        Dictionary<string, object> resultDecoded = null;
                        try
                        {
                            resultDecoded = Json.Deserialize(result) as Dictionary<string, object>;
                        }
                        catch (Exception ex)
                        {
                            Debug.LogException(ex);
                        }
                        if(resultDecoded == null)
                        {
                            _onLogInResult(false,string.Empty);
                            _onLogInResult = null;
                        }
                        else
                        {
                            if(resultDecoded.ContainsKey("message"))
                            {
                                var accessToken = (string)resultDecoded ["accessToken"];
                                _onLogInResult (true,accessToken);
                                _onLogInResult = null;
                            }
                            else
                            {
                                var accessToken = (string)resultDecoded ["accessToken"];
                                _onLogInResult(true, accessToken);
                                _onLogInResult = null;
                            }
                        }
                    }
                    else
                    {
                        // A non-success status reports false with a null token, unlike the empty
                        // string used when the result cannot be parsed.
                        _onLogInResult(false, null);
                        _onLogInResult = null;
                    }
                }
                break;

            case "invite_friends":
            case "request_to_friends":
                if (_onVkFriendInvited != null)
                {
                    _onVkFriendInvited(isSuccess);
                    _onVkFriendInvited = null;
                }
                // The flag is cleared whatever the status, which ends the waiting coroutine;
                // replies with other actions only update Error and are logged.
                _waitFriendInnvite = false;
                break;
        }
        
        Debug.Log("VK Plugin action: " + action);
    }
}
