/*
 * Supplies the default social-network backend that concrete platforms override. Its sign-in, cloud
 * and user calls do nothing or return fixed placeholder values, and its UI and score calls use
 * UnityEngine.Social. AssociateWithGameNetwork and UpdateAchievements are coroutines built only on
 * SignIn, IsSignIn and ReportProgress, so subclasses get them by overriding those three.
 * UpdateAchievements reports one entry at a time and waits for each callback before sending the
 * next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialBase : MonoBehaviour
{
    public Texture2D savedImage;
    /// <summary>
    /// Format string whose {0} receives the save time; GooglePlay fills it in saveDescription.
    /// </summary>
    public string saveDescr = "Save game at {0}.";

    public virtual string Name()
    {
        return "SocialBase";
    }

    public virtual bool IsSignIn()
    {
        return false;
    }

    public virtual bool IsAssociated()
    {
        return false;
    }

    public virtual bool IsCloudSaveEnabled()
    {
        return false;
    }

    public virtual IEnumerator SignIn()     { yield break; }
    public virtual void SignOut()           { }
    public virtual IEnumerator LoadFromCloud(bool force)    { yield break; }
    public virtual IEnumerator SaveToCloud(bool force)      { yield break; }
    public virtual string UserId()              { return "UserId is not implemented"; }
    public virtual string DeviceId()            { return "DeviceId is not implemented"; }
    public virtual string UserName()            { return "UserName is not implemented"; }
    public virtual string AvatarUrl()           { return null; }
    public virtual Texture2D Avatar()           { return null; }

    public bool needSave
    {
        get;
        set;
    }

    protected virtual void Awake()
    {
    }

    public virtual IEnumerator AssociateWithGameNetwork()
    {
        Log("AssociateWithGameNetwork");
        // Runs the subclass's SignIn to completion before checking the result.
        yield return StartCoroutine(SignIn());

        if (!IsSignIn())
        {
            Log("Couldn't sign in");
            yield break;
        }
    }

    public virtual void ReportProgress(string id, double progress, System.Action<bool> reportRequest)
    {
        
    }

    public virtual IEnumerator UpdateAchievements(Dictionary<string, float> data)
    {
        Log("UpdateAchievements");

        // Makes one sign-in attempt when needed and stops if the user is still not signed in.
        if (!IsSignIn())
        {
            yield return StartCoroutine(SignIn());
            if (!IsSignIn())
            {
                Log("Can't update achievement states because user is not signed");
                yield break;
            }
        }

        var requestDone = false;
        var success = false;

        // A single callback serves every entry; the loop resets both flags before each report.
        System.Action<bool> reportRequest = (bool result) =>
        {
            Log("ReportProgress result " + result);
            requestDone = true;
            success = result;
        };

        foreach (var elm in data)
        {
            requestDone = false;
            success = false;
            ReportProgress(elm.Key, elm.Value, reportRequest);

            // Yields a frame at a time until ReportProgress invokes the callback, so overrides
            // must always call it. A failed report is only logged, and the loop moves on.
            while (!requestDone)
            {
                yield return null;
            }

            if (!success)
            {
                Log("Failed on update achievement " + elm.Key);
            }
        }
    }

    /// <summary>
    /// Log drops messages unless a subclass overrides it. LogError prefixes the backend name, for
    /// example "GooglePlay: text".
    /// </summary>
    protected virtual void Log (string str) 	{ }
	protected virtual void LogError (string str)  	{ Debug.LogError (string.Format ("{0}: {1}", Name (), str)); }

    public virtual void ShowAchievementsUI()
    {
        UnityEngine.Social.ShowAchievementsUI();
    }

    public virtual void ShowLeaderbordUI(string id = null)
    {
        UnityEngine.Social.ShowLeaderboardUI();
    }

    public virtual void ReportScore(long score, string loaderboardId)
    {
        // No completion callback is passed, so the result is not observed.
        UnityEngine.Social.ReportScore (score, loaderboardId, null);
    }
}
