/*
 * Wraps a Java-side plugin for Unity on Android, turning each social action into a static call on
 * the Java class vk.vkplugin.Sender. Almost every operation goes through StartActivityForCallBack
 * with four arguments: the callback object name kept in _gameObjId, an action keyword, the current
 * Unity activity, and a payload string whose fields are joined with the literal separator "<,>".
 * init records the callback name and must run before the other operations, or they send the
 * default name. Each call checks for a pending Java exception, then logs and clears it. Managed
 * exceptions are logged and swallowed everywhere except init.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class VKWrapper : IVKWrapper {
    private AndroidJavaClass _ActivityClass;
    private AndroidJavaObject _ActivityObject;

    private AndroidJavaClass _MyActivityClass;

    /// <summary>
    /// Static, so every instance shares one callback name; init overwrites it, and each later
    /// action sends whatever value was stored last.
    /// </summary>
    private static string _gameObjId = "VkManagerComponent";     
    /// <summary>
    /// Stores gameObjID before any logging or JNI work, so later calls target that name even if
    /// this call fails; this method has no catch, so exceptions from the JNI calls propagate to the
    /// caller.
    /// </summary>
    public void init(int appID, string vkVersion, string gameObjID) {
		_gameObjId = gameObjID;
        to_log("Start");
        Debug.Log( "vk plugin -> init java class" );
        // Disposing the UnityPlayer class reference at the end of the block releases its JNI
        // handle; the activity is read from its static currentActivity field.
        using ( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
            AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
            // The payload puts the version first and the app id second, for example vkVersion
            // "5.33" and appID 1234 give "5.33<,>1234".
            SomeJavaClass.CallStatic ("StartActivityForCallBack", gameObjID, "INIT", jo, string.Format("{0}<,>{1}", vkVersion, appID));      
            // A Java exception left pending would disturb later JNI calls, so it is printed to the
            // device log by ExceptionDescribe and then cleared.
            if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)
            {
                Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
            }                
            if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)        
            {
                Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
            }   
        }            
        Debug.Log( "vk plugin -> init called" );
        to_log("Finish");
	}

	/// <summary>
	/// Sends the LOGIN action with an empty payload; no result is returned here, and the object
	/// named by _gameObjId is the one passed along for the callback.
	/// </summary>
	public void login() 
    {
        to_log ("Login");
		try 
        {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
				SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "LOGIN", jo, string.Empty);      
				if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)
				{
					Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe();
					AndroidJNI.ExceptionClear();
				}                
				if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)        
				{
					Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe();
					AndroidJNI.ExceptionClear();
				}  
			}
		}
		catch( System.Exception ex )
		{
            to_log("ERROR:"+ex.Message);
		}
	}

	/// <summary>
	/// Unlike the other actions this is a synchronous query: it calls the static isLoggedIn with no
	/// arguments and returns its bool directly, so no callback name or activity is passed.
	/// </summary>
	public bool isLoggedIn()
	{
        to_log("isLoggedIn");
        bool result = false;
		try 
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
				result = SomeJavaClass.CallStatic<bool> ("isLoggedIn");      
				if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)
				{
					Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe();
					AndroidJNI.ExceptionClear();
				}                
				if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)        
				{
					Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe();
					AndroidJNI.ExceptionClear();
				}   
			}
		}
		catch( System.Exception ex )
		{
            // On any managed exception result keeps its initial false, so a failed query reads as
            // "not logged in".
            to_log("ERROR:"+ex.Message);
		}
        return result;
	}

	/// <summary>
	/// Joins four fields in the order content, groupID, imageID, url, for example "Hi", 5, 7, "u"
	/// give "Hi&lt;,&gt;5&lt;,&gt;7&lt;,&gt;u"; string.Format renders a null argument as an empty
	/// field, and no escaping is applied to fields that contain "&lt;,&gt;".
	/// </summary>
	public void post(string content, int groupID, int imageID, string url)
	{
        to_log("Login");
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "POST", jo, string.Format("{0}<,>{1}<,>{2}<,>{3}", content, groupID, imageID, url));
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }                
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }  
            }
            // This success line only means the call returned without a managed exception; it says
            // nothing about the outcome of the post itself.
            to_log ("SUCCESS:  post");
		}
        catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
        }
	}

	/// <summary>
	/// The payload is just the group id in decimal, for example 42 gives "42".
	/// </summary>
	public void joinGroup(int groupID)
	{
        to_log("joinGroup");
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "JOIN_GROUP", jo, groupID.ToString());
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }                
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }  
            }
            to_log ("SUCCESS:  joinGroup");
        }
        catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
        }
	}

	/// <summary>
	/// Same payload shape as joinGroup, a single decimal group id, but with the LEAVE_GROUP action.
	/// </summary>
	public void leave(int groupID)
	{
        to_log("leaveGroup");
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "LEAVE_GROUP", jo, groupID.ToString());
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }                
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }  
            }
            to_log ("SUCCESS:  leaveGroup");
        }
        catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
        }
	}

	/// <summary>
	/// Joins the ids with "&lt;,&gt;", so [10, 20] gives "10&lt;,&gt;20" and an empty list gives an
	/// empty payload; a null list makes Select throw, which the catch below logs.
	/// </summary>
	public void getGroups(List<int> groupIds)
	{
        to_log("getGroups");
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "GET_GROUPS_BY_ID", jo, string.Join("<,>", groupIds.Select(s => s.ToString()).ToArray()));
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }                
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }  
            }
            to_log ("SUCCESS:  getGroups:" );
        }
        catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
        }
	}
    
	/// <summary>
	/// Sends LOGOUT with an empty payload; errors are logged and swallowed like in login.
	/// </summary>
	public void logout()
    {
        to_log ("logout");
		try 
        {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "LOGOUT", jo, string.Empty);      
				if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)
				{
					Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe();
					AndroidJNI.ExceptionClear();
				}                
				if(AndroidJNI.ExceptionOccurred()!=System.IntPtr.Zero)        
				{
					Debug.LogError("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe();
					AndroidJNI.ExceptionClear();
				}  
			}
		}
		catch( System.Exception ex )
		{
            to_log("ERROR:"+ex.Message);
		}
    }
    
	/// <summary>
	/// Payload is count then offset, for example count 20 and offset 40 give "20&lt;,&gt;40".
	/// </summary>
	public void getAppFriends(int count, int offset)
    {
        to_log ("getAppFriends");
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "GET_APP_FRIENDS", jo, string.Format("{0}<,>{1}", count, offset));      
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }                
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }  
            }
            to_log ("SUCCESS:  getAppFriends:" );
        }
        catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
        }
    }

	/// <summary>
	/// Uses the same count-then-offset payload as getAppFriends; only the action keyword differs,
	/// spelled exactly as the receiving side must match it.
	/// </summary>
	public void getAvailableFriends(int count, int offset)
	{
        to_log ("getAvialableFriends");
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "GET_APP_AVIALABLE_FRIENDS", jo, string.Format("{0}<,>{1}", count, offset));      
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }                
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }  
            }
            to_log ("SUCCESS:  getAvailableFriends:" );
        }
        catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
		}
	}
    
	/// <summary>
	/// Sends GET_USER with an empty payload; any data comes back only through the callback path,
	/// not as a return value.
	/// </summary>
	public void getUser()
    {
        to_log ("get User");
        try {
            using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
                AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "GET_USER", jo, string.Empty);      
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }                
                if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
                    Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
                    AndroidJNI.ExceptionDescribe ();
                    AndroidJNI.ExceptionClear ();
                }  
            }
            to_log ("SUCCESS:  getUser:" );
        }
        catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
		}
	}

	/// <summary>
	/// Field order is userId, inviteText, requestName, inviteKey, for example 7, "Join", "r", "k"
	/// give "7&lt;,&gt;Join&lt;,&gt;r&lt;,&gt;k"; VkManagerComponent.InviteFriend waits for the
	/// matching response after calling this.
	/// </summary>
	public void sendInvitation(int userId, string inviteText, string requestName, string inviteKey)
    {
        to_log ("sendInvitation");
        try {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "INVITE_FRIENDS", jo, string.Format("{0}<,>{1}<,>{2}<,>{3}", userId, inviteText, requestName, inviteKey));      
				if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
					Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe ();
					AndroidJNI.ExceptionClear ();
				}                
				if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
					Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe ();
					AndroidJNI.ExceptionClear ();
				}  
			}
            to_log ("SUCCESS:  sendInvitation:" );
		}
		catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
		}
	}

	/// <summary>
	/// Same four-field layout as sendInvitation, sent under the REQUEST_TO_FRIENDS action;
	/// VkManagerComponent.RequestFriend waits on its response.
	/// </summary>
	public void sendRequest(int userId, string requestText, string requestName, string requestKey)
    {   
        to_log ("sendRequest");
		try {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaClass SomeJavaClass = new AndroidJavaClass ("vk.vkplugin.Sender");
                SomeJavaClass.CallStatic ("StartActivityForCallBack", _gameObjId, "REQUEST_TO_FRIENDS", jo, string.Format("{0}<,>{1}<,>{2}<,>{3}", userId, requestText, requestName, requestKey));      
				if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
					Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe ();
					AndroidJNI.ExceptionClear ();
				}                
				if (AndroidJNI.ExceptionOccurred () != System.IntPtr.Zero) {
					Debug.LogError ("Exception occurred while attempting to start activity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe ();
					AndroidJNI.ExceptionClear ();
				}  
			}
            to_log ("SUCCESS:  sendRequest:" );
		}
		catch( System.Exception ex ) {
            to_log ("ERROR:" + ex.Message);
		}
	}
    
    /// <summary>
    /// Every log line of this class gets the "TAG." prefix, which makes them easy to filter
    /// together.
    /// </summary>
    private void to_log(string message)
    {
        Debug.Log ("TAG." + message);
    }

    /// <summary>
    /// Only logs when the value is null; it does not throw or stop the caller.
    /// </summary>
    private void ensure_not_null(object mustBeNotNull, string message)
	{
		if ( mustBeNotNull == null )
		{
            to_log ("NULL is detected: "+message);
		}
	}

}
