 /*
  * Adapts Google Play Games to the SocialBase interface. Awake configures and activates
  * PlayGamesPlatform and logs how long that took, and the overrides pass sign-in state, user data,
  * achievements and leaderboards to PlayGamesPlatform.Instance. Whether the player linked the
  * account is stored in CachedKeyValueStorage under gp_connectToGooglePlus. SignIn writes it from
  * each authentication result, and the achievements UI clears it on NotAuthorized. When the flag
  * is already set at Awake, the first SignIn asks for silent authentication.
  */
 using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GooglePlay : SocialBase
{
    private bool wasConverted = false;
    /// <summary>
    /// True only until the first SignIn after an Awake that found a linked account.
    /// </summary>
    private bool _silentAuthenticate = false;

    public override string Name()
    {
        return "GooglePlay";
    }

    public override bool IsSignIn()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    public override string UserId()
    {
        return PlayGamesPlatform.Instance.GetUserId();
    }

    public override string UserName()
    {
        return PlayGamesPlatform.Instance.GetUserDisplayName();
    }

    public string saveDescription
    {
        get
        {
            // saveDescr comes from SocialBase; the current local time replaces its {0}.
            return string.Format(saveDescr, DateTime.Now);
        }
    }

    public override string AvatarUrl()
    {
        return PlayGamesPlatform.Instance.GetUserImageUrl();
    }

    public override bool IsAssociated()
    {
        // Reads the stored link flag, not the live authentication state.
        return connectToGooglePlus;
    }

    public bool connectToGooglePlus
    {
        get
        {
            return CachedKeyValueStorage.GetBool("gp_connectToGooglePlus", false);
        }
        set
        {
            CachedKeyValueStorage.SetBool("gp_connectToGooglePlus", value);
        }
    }

    protected override void Awake()
    {
        var ts = DateTime.Now;
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance (config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        if (IsAssociated())
        {
            _silentAuthenticate = true;
        }

        // Milliseconds from before configuration to after Activate, rounded by Convert.ToInt64.
        StatisticsManager.LogTiming(
            StatisticsTimingCategory.Social,
            StatisticsTimingName.Init,
            Convert.ToInt64((DateTime.Now - ts).TotalMilliseconds),
            "GooglePlay");
    }

    public override IEnumerator SignIn()
    {    
        Log("Try to sign into Google");

        var requestDone = false;
    
        Action<bool> onAuthenticate = (bool success) =>
        {
            connectToGooglePlus = success;
            Log("Authenticate result " + success);
            requestDone = true;
        };
    
        PlayGamesPlatform.Instance.Authenticate(onAuthenticate, _silentAuthenticate);
        // The flag is used once; every later SignIn passes false.
        _silentAuthenticate = false;
        
        // Yields one frame at a time until the authentication callback sets requestDone.
        while (!requestDone)
        {
            yield return null;
        }
    }
    
    public override void ReportProgress(string id, double progress, Action<bool> reportRequest)
    {
        Log(string.Format("report achievement {0} progress {1}", id, progress));
        PlayGamesPlatform.Instance.ReportProgress(id, progress, reportRequest);
    }

    public override void ShowAchievementsUI()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI(OnShowAchievements);
    }

    public override void ShowLeaderbordUI(string id = null)
    {
        // With no id, the call goes through Unity's Social API; with an id, it goes directly to
        // that board.
        if(id == null)
            UnityEngine.Social.ShowLeaderboardUI();
        else
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(id);
        }
    }

    private void OnShowAchievements(UIStatus status)
    {
        // Only NotAuthorized changes state: it clears the stored link, so IsAssociated returns
        // false afterwards.
        if(status == UIStatus.NotAuthorized)
        {
            Log("User signed-out from achievements dialog");
            connectToGooglePlus = false;
        }
    }
}
