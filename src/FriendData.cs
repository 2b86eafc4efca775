/*
 * Holds one friend's display data, and setting score also recomputes distance through
 * GamePlay.ScoreToDistance. The abstract loader base keeps friends keyed by string and runs at
 * most one Load coroutine at a time through CoroutineStarter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendData
{
	public string name;
	public Texture2D icon;
	public string iconUrl;
	int _score;

	public int score
	{
		get { return _score; }
		set
		{
			_score = value;
			distance = GamePlay.ScoreToDistance(value);
		}
	}

	public float distance { get; private set; }

	public bool CheckIcon(string url)
	{
		// True only when an icon texture exists by Unity's object check and came from the same
		// url.
		return icon && iconUrl == url;
	}

	/// <summary>
	/// Declared with new, so it hides rather than overrides; calls through an object reference get
	/// the default ToString.
	/// </summary>
	public new string ToString()
	{
		return string.Format("FriendData: name={0}, icon={1}, iconUrl={2}, score={3}, distance={4}", name, icon, iconUrl, score, distance);
	}
}

public abstract class IFriendDataLoader
{
	protected Dictionary<string, FriendData> friends = new Dictionary<string, FriendData>();
	public int FriendsCount { get { return friends.Count; } }
	public IEnumerable FriendsData { get { return friends.Values; } }

	Coroutine loaderCoroutine;
	public bool IsWorking { get { return loaderCoroutine != null && CoroutineStarter.IsAlive(loaderCoroutine); } }

	public void Start()
	{
		if (!IsWorking)
		{
			loaderCoroutine = CoroutineStarter.StartCoroutine(Load());
		}
	}

	public void Stop()
	{
		if (IsWorking)
		{
			CoroutineStarter.StopCoroutine(loaderCoroutine);
		}
	}

	public abstract bool CanLoad();
	protected abstract IEnumerator Load();
}
