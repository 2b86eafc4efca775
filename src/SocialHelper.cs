/*
 * Keeps one persistent social hub that adds GooglePlay as its main platform plus a SocialFacebook
 * component. Long platform operations run one at a time through StartProcess, which holds a busy
 * flag, and requests made while busy are dropped. Callers only flag cloud saves and achievement
 * updates, and Update starts them when the hub is idle, saves first. Sign-in, UI display and score
 * reporting go through the public methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * How to use:
 * 
 * place on scene go with this component.
 * 
 */

public class SocialHelper : MonoBehaviour
{
	#region You can setup from inspector
	public Texture2D savedImage;
	public bool signInOnStart;
	public string fakeDeviceId = string.Empty;
	public string saveDescr = "Save game at {0}.";
	[Multiline(8)]
	public string icloudErrorText;
	#endregion

	SocialBase platform;
	Dictionary<string, float> achievementsData = null;

	#region API
	public static SocialHelper instance { get; protected set; }
	/// <summary>
	/// Looks up a component on the hub's object, such as SocialFacebook, and gives the default
	/// value when no hub exists.
	/// </summary>
	public static T Get<T>() { return instance ? instance.GetComponent<T>() : default(T); }

	#region Сonnect to social
	public bool isSignIn { get { return platform.IsSignIn(); } }
	#endregion

	#region Association
	public bool busy { get; protected set; }
	public bool loadingProfile { get; protected set; }
	public bool associated { get { return platform.IsAssociated(); } }
	#endregion

	#region Cloud save
	public bool cloudSaveEnabled { get { return platform.IsCloudSaveEnabled(); } }
	#endregion

	#region User info
	public string userId { get { return platform.UserId(); } }
	public string deviceId { get { return platform.DeviceId(); } }
	public string userName { get { return platform.UserName(); } }
	public string avatarUrl { get { return platform.AvatarUrl(); } }
	public Texture2D avatar { get { return platform.Avatar(); } }
	#endregion
	#endregion

	#region Unity Events
	void Awake()
	{
		// Later copies destroy themselves, so the first hub survives scene loads.
		if (instance)
		{
			Destroy(gameObject);
		}
		else
		{
			print("Social: Awake ");
			instance = this;
			DontDestroyOnLoad(gameObject);

			// Every platform property here reads GooglePlay; Facebook is reached only through Get
			// or ScoreToLeaderboard.
			platform = gameObject.AddComponent<GooglePlay>();
			gameObject.AddComponent<SocialFacebook>();
			
			platform.saveDescr = saveDescr;
			platform.savedImage = savedImage;
			print("Social: inited");
			// The load keeps the helper busy, so the sign-in on start follows it as its callback.
			if (cloudSaveEnabled)
			{
				print("Social: platform.LoadFromCloud");
				StartProcess(platform.LoadFromCloud(false), signInOnStart ? AssociateWithGameNetwork : (System.Action)null);
			}
			else if (signInOnStart)
				AssociateWithGameNetwork();
		}
	}

	void Update()
	{
		if (!busy)
		{
			// At most one process starts per idle frame. needSave is cleared right after the save
			// starts, so a save requested during it runs later.
			if (cloudSaveEnabled && platform.needSave)
			{
				print("Social: platform.SaveToCloud");
				StartProcess(platform.SaveToCloud(false));
				platform.needSave = false;
			}
			else if (associated && achievementsData != null)
			{
				print("Social: platform.UpdateAchievements");
				StartProcess(platform.UpdateAchievements(achievementsData));
				// A newer UpdateAchievements call replaces pending data rather than merging with
				// it, and the data waits while not associated.
				achievementsData = null;
			}
		}
	}
	#endregion

	#region Coroutine
	void StartProcess(IEnumerator coroutine, System.Action callback = null)
	{
		// Dropped, not queued, so the caller's callback never runs.
		if (busy)
		{
			print("Social: Couldn't start new coroutine because previous is running!");
			return;
		}
		// Also stops other coroutines on this object, such as a running ShowSignIn.
		StopAllCoroutines();
		StartCoroutine(_StartProcess(coroutine, callback));
	}

	IEnumerator _StartProcess(IEnumerator coroutine, System.Action callback = null)
	{
		busy = true;
		yield return StartCoroutine(coroutine);
		// busy clears before the callback, so the callback can start the next process, as the
		// sign-in after the cloud load does.
		busy = false;
		if (callback != null) callback();
	}
	#endregion

	#region Public Interface
	public void AssociateWithGameNetwork()
	{
		print("Social: platform.AssociateWithGameNetwork");
		StartProcess(platform.AssociateWithGameNetwork(), ShowMsgBoxIfNotConnected);
	}

	public void SignIn(System.Action<bool> callback = null)
	{
		StartProcess(ForceSignIn(callback));
	}

	public void SaveToCloud()
	{
		print("Social: SaveToCloud");
		platform.needSave = true;
	}

	public void UpdateAchievements(Dictionary<string, float> data)
	{
		print("Social: UpdateAchievements");
		achievementsData = data;
	}

	public void ShowAchievementsUI()
	{
		print("Social: ShowAchievementsUI");

		if (!isSignIn)
			ShowMsgBoxIfNotConnected();
		else
			platform.ShowAchievementsUI();
	}

	public void ShowLeaderboardUI(string id = null)
	{
		print("Social: ShowLeaderboardUI " + id);

		if (!isSignIn)
			ShowMsgBoxIfNotConnected();
		else
			platform.ShowLeaderbordUI(id);
	}

	public void ShowSigninUI()
	{
		print("Social: ShowAchievementsUI");

		StartCoroutine(ShowSignIn());
	}
	#endregion

	#region Process implementation
	IEnumerator ForceSignIn(System.Action<bool> callback = null)
	{
		if (!isSignIn)
		{
			yield return StartCoroutine(platform.SignIn());
		}
		// The callback gets the state after the attempt, and also runs when the player was already
		// signed in.
		if (callback != null) callback(isSignIn);
		if (!isSignIn)
		{
			ShowMsgBoxIfNotConnected();
		}
	}

	IEnumerator ShowAchievements()
	{
		if (!isSignIn)
		{
			yield return StartCoroutine(platform.SignIn());
		}

		if (!isSignIn)
			ShowMsgBoxIfNotConnected();
		else
			platform.ShowAchievementsUI();
	}

	IEnumerator ShowSignIn()
	{
		if (!isSignIn)
		{
			yield return StartCoroutine(platform.SignIn());
		}
		if (!isSignIn)
			ShowMsgBoxIfNotConnected();
	}

	/// <summary>
	/// Only logs; no dialog is shown.
	/// </summary>
	void ShowMsgBoxIfNotConnected()
	{
		if (!isSignIn)
		{
			Debug.LogError("Cann`t sign in...");
		}
	}
	#endregion

	#region Leaderboards
	public void ScoreToLeaderboard(long score, string leaderboardId)
	{
		// Every signed-in SocialBase on this object reports, so GooglePlay and Facebook can both
		// get the score.
		var components = GetComponents<SocialBase>();
		foreach (var component in components)
		{
			if (component.IsSignIn())
			{
				component.ReportScore(score, leaderboardId);
			}
		}
	}
	#endregion
}
