/*
 * Wraps Graph API requests in loaders that coroutines can wait on. The base loader sets isLoading
 * before each request and clears it in the shared callback. That callback records the error, lets
 * the subclass parse the result and follows a paging next link with another request. Subclasses
 * fetch the user's id and name (then the picture through a nested image loader), friends, and app
 * scores, appending each page to their lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public abstract class FBAbstractLoader
{
	#region API
	public bool isLoading { get; protected set; }
	public string error { get; protected set; }
	public bool isOk { get { return String.IsNullOrEmpty(error); } }
	#endregion

	#region Helper
	protected abstract void ParseResponse(IGraphResult result);

	protected AccessToken accessToken { get { return AccessToken.CurrentAccessToken; } }
	protected string userId { get { return accessToken != null ? accessToken.UserId : string.Empty; } }
	protected string appId { get { return FB.AppId; } }

	protected IEnumerator _Load(string query, HttpMethod httpMethod = HttpMethod.GET)
	{
		// A second call while a request is in flight returns at once and waits for nothing.
		if (isLoading)
		{
			Debug.LogErrorFormat("{0}: isLoading now!", GetType().Name);
			yield break;
		}
		MakeRequest(query, httpMethod);
		// Page requests set isLoading again inside the callback, so this loop keeps waiting until
		// the last page arrives.
		while (isLoading)
		{
			yield return null;
		}
	}

	protected void MakeRequest(string query, HttpMethod httpMethod = HttpMethod.GET)
	{
		isLoading = true;
		FB.API(query, httpMethod, DefaultDelegate);
	}

	protected void DefaultDelegate(IGraphResult result)
	{
		isLoading = false;
		// Overwritten on each response, so a failing later page makes isOk false even though
		// earlier pages were parsed.
		error = result.Error;
		if (isOk)
		{
			ParseResponse(result);
			TryLoadNextPage(result);
		}
		else
		{
			Debug.LogErrorFormat("{0}: {1}", GetType().Name, error);
		}
	}

	/// <summary>
	/// Cuts the next link down to a path that starts at the user id, or else at the app id, and
	/// passes it to FB.API. A next value of host/v/123/friends?after=X becomes 123/friends?after=X.
	/// If neither id appears, paging stops.
	/// </summary>
	protected void TryLoadNextPage(IGraphResult result)
	{
		if (result.ResultDictionary == null) return;
		if (!result.ResultDictionary.ContainsKey("paging")) return;
		var paging = result.ResultDictionary["paging"] as Dictionary<string, object>;
		if (!paging.ContainsKey("next")) return;
		var nextQuery = (string)paging["next"];
		if (nextQuery.Contains(userId))
		{
			MakeRequest(nextQuery.Substring(nextQuery.IndexOf(userId)));
		}
		else if (nextQuery.Contains(appId))
		{
			MakeRequest(nextQuery.Substring(nextQuery.IndexOf(appId)));
		}
	}
	#endregion
}

public class FBUserData
{
	public string id;
	public string name;
	public Texture2D picture;
}

public class FBUserScoreData
{
	public string id;
	public string name;
	public long score;
}

public class FBUserDataLoader : FBAbstractLoader
{
	public FBUserData userData { get; protected set; }

	FBUserImageLoader fbUserImageLoader = new FBUserImageLoader();

	#region API
	public IEnumerator Load(string id = null)
	{
		// Reset first so a failed load leaves userData null.
		userData = null;
		id = id ?? userId;
		yield return _Load("/" + id + "?fields=id,name");
		if (!isOk) yield break;
		yield return fbUserImageLoader.Load(id);
		// A failed picture load keeps the id and name data, with no picture.
		if (fbUserImageLoader.isOk)
		{
			userData.picture = fbUserImageLoader.texture;
		}
	}
	#endregion

	#region Helpers
	protected override void ParseResponse(IGraphResult result)
	{
		userData = new FBUserData
		{
			id = (string)result.ResultDictionary["id"],
			name = (string)result.ResultDictionary["name"],
		};
	}
	#endregion
}

public class FBFriendsDataLoader : FBAbstractLoader
{
	/// <summary>
	/// Cleared at each Load and appended to by every page.
	/// </summary>
	public List<FBUserScoreData> friendsData = new List<FBUserScoreData>();

	protected string next;

	#region API
	public IEnumerator Load()
	{
		friendsData.Clear();
		yield return _Load(userId + "/friends");
	}
	#endregion

	#region Helpers
	protected override void ParseResponse(IGraphResult result)
	{
		var dict = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(result.RawResult);
		var friends = (List<object>)dict["data"];

		foreach (var fData in friends)
		{
			var userData = (Dictionary<string, object>)fData;

			var data = new FBUserScoreData
			{
				id = userData["id"] as string,
				name = userData["name"] as string
			};
			friendsData.Add(data);
		}
	}
	#endregion
}

public class FBFriendsScoreDataLoader : FBAbstractLoader
{
	public List<FBUserScoreData> friendsData = new List<FBUserScoreData>();

	public bool noFriends
	{
		get
		{
			var myId = SocialHelper.Get<SocialFacebook>().UserId;
			// True when the score list is empty or holds only the player's own entry.
			return friendsData.FindAll(a => a.id != myId).Count == 0;
		}
	}

	#region API
	public IEnumerator Load()
	{
		friendsData.Clear();
		yield return _Load(appId + "/scores?fields=user,score");
	}
	#endregion

	#region Helpers
	protected override void ParseResponse(IGraphResult result)
	{
		var dict = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(result.RawResult);
		var scores = (List<object>)dict["data"];

		foreach (var sData in scores)
		{
			var scoreData = (Dictionary<string, object>)sData;
			// The unbox needs a boxed long, which MiniJSON produces for whole numbers.
			var score = (long)scoreData["score"];

			var userData = (Dictionary<string, object>)scoreData["user"];
			var data = new FBUserScoreData
			{
				id = userData["id"] as string,
				name = userData["name"] as string,
				score = score
			};
			friendsData.Add(data);
		}
	}
	#endregion
}

public class FBUserImageLoader : FBAbstractLoader
{
	public Texture2D texture;
	#region API
	public IEnumerator Load(string id = null)
	{
		id = id ?? userId;
		yield return _Load("/" + id + "/picture?type=normal");
	}
	#endregion

	#region Helpers
	protected override void ParseResponse(IGraphResult result)
	{
		texture = result.Texture;
	}
	#endregion
}
