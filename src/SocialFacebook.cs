/*
 * Facebook implementation of the social platform. It initializes the SDK in Awake and on resume,
 * and polls sign-in state every frame. When the player becomes signed in, it restarts a coroutine
 * that retries loading the user's name and picture until it succeeds. It also signs in, posts
 * scores, sends invites and hands friend scores to a callback through its loaders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class SocialFacebook : SocialBase
{
	const string appLink = "https://fb.me/YOUR_APP_LINK_ID";
	const string invitePic = "http://media.example/pics/fb_invite.jpg";
	const string urlAppPage = "https://community.example/game/";
	readonly static List<string> readPermissions = new List<string>() { "public_profile", "email", "user_friends", "user_games_activity" };
	readonly static List<string> publishPermissions = new List<string>() { "publish_actions" };
	FBUserData userData = null;
	/// <summary>
	/// Last seen sign-in state, so Update reacts only when the state changes.
	/// </summary>
	bool _IsSignIn = false;
	FBUserDataLoader fbUserLoader = new FBUserDataLoader();
	FBFriendsScoreDataLoader fbFriendsDataLoader = new FBFriendsScoreDataLoader();

	#region API
	public override string Name()
	{
		return "SocialFacebook";
	}

	#region Сonnect to social
	public override bool IsSignIn()
	{
		return FB.IsInitialized && FB.IsLoggedIn;
	}

	public override Texture2D Avatar()
	{
		return userData != null ? userData.picture : null;
	}

	public override string UserName()
	{
		return userData != null ? userData.name : null;
	}
	#endregion
	#endregion

	#region Helper
	AccessToken accessToken { get { return AccessToken.CurrentAccessToken; } }
	public string UserId { get { return accessToken != null ? accessToken.UserId : string.Empty; } }

	void DefaultDelegate(IResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			Log(result.RawResult);
		}
		else
		{
			LogError(result.RawResult);
		}
	}
	#endregion

	#region Unity Events
	protected override void Awake()
	{
		Init();
	}

	void Update()
	{
		if (IsSignIn() != _IsSignIn)
		{
            _IsSignIn = IsSignIn();
			if (_IsSignIn)
			{
				// Started and stopped by name so the stop finds a running copy and at most one
				// runs.
				StopCoroutine("UpdateUserData");
				StartCoroutine("UpdateUserData");
			}
		}
	}

	void Init()
	{
		// Activation runs at once when the SDK is ready, and otherwise as the Init callback.
		if (FB.IsInitialized)
			FB.ActivateApp();
		else
			FB.Init(FB.ActivateApp);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			Init();
		}
	}
	#endregion

	public void ForceSignIn()
	{
		StartCoroutine(SignIn());
	}

	public override IEnumerator SignIn()
	{
		var isRequestDone = false;

		// The closure flips a local flag that the loop below polls each frame, with no timeout.
		FacebookDelegate<ILoginResult> dlg = delegate (ILoginResult result)
		{
			DefaultDelegate(result);
			isRequestDone = true;
		};
		FB.LogInWithPublishPermissions(publishPermissions, dlg);
		while (!isRequestDone)
			yield return null;
	}

	public override void SignOut()
	{
		// Cleared so that the next sign-in transition seen by Update loads fresh data.
		userData = null;
		FB.LogOut();
	}

	IEnumerator UpdateUserData()
	{
		// Waits while signed out or offline, and retries until a load succeeds.
		while (userData == null)
		{
			while (!IsSignIn() || Application.internetReachability == NetworkReachability.NotReachable) yield return null;
			yield return fbUserLoader.Load();
			if (fbUserLoader.isOk)
			{
				userData = fbUserLoader.userData;
			}
		}
	}

	#region Leaderboards
	public override void ReportScore(long score, string leaderboardId)
	{
		Log(string.Format("ReportScore(score={0}, loaderboardId={1})", score, leaderboardId));

		if (!IsSignIn())
		{
			Log("Don't IsSignIn!");
			return;
		}

		// The score is sent as a string form field; leaderboardId is only logged.
		var scoreData = new Dictionary<string, string>() { { "score", score.ToString() } };
		FB.API("/" + UserId + "/scores", HttpMethod.POST, delegate (IGraphResult result)
		{
			DefaultDelegate(result);
		}, scoreData);
	}
	#endregion

	public void InviteFriends()
	{
		FB.Mobile.AppInvite(new System.Uri(appLink), new System.Uri(invitePic),
			delegate(IAppInviteResult result)
			{
				DefaultDelegate(result);
			});
	}

	public void JoinToGroup()
	{
		Application.OpenURL(urlAppPage);
	}

	public void GetFriendsScores(System.Action<List<FBUserScoreData>> callback)
	{
		StartCoroutine(_GetFriendsScores(callback));
	}

	IEnumerator _GetFriendsScores(System.Action<List<FBUserScoreData>> callback)
	{
		yield return fbFriendsDataLoader.Load();
		if (fbFriendsDataLoader.isOk)
		{
			// Passes the loader's own list, which the next call clears; null means the load
			// failed.
			callback(fbFriendsDataLoader.friendsData);
		}
		else
		{
			callback(null);
		}
	}

	public static void AppEvent(string eventString)
	{
		if (!FB.IsInitialized)
		{
			Debug.LogError("SocialFacebook AppEvent: Facebook SDK isn't initialized!");
			return;
		}
		FB.LogAppEvent(eventString, 0f);
	}
}
