/*
 * Shows rewarded video ads through one of several providers and reports a bool to the caller's
 * callback. The instance getter creates a persistent instance on first use. ShowInternal takes one
 * request at a time, and ShowCoroutine picks a provider, rotating the first choice with a stored
 * counter and polling each frame until the preferred one has a video or the timeout passes. Music
 * is muted during playback and restored in OnRewardedVideoFinished, which maps the result to
 * ReportResult; ReportResult calls the callback and returns the state to WaitForUser.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardedVideoManager : MonoBehaviour
{
	#region State enum

	private enum State
	{
		WaitForUser,
		WaitForProvider,
		WaitForAdsCompletion
	}

	#endregion

	/// <summary>
	/// Seconds of real time spent looking for a provider.
	/// </summary>
	private const float TimeOut = 2f;


	#region Fields

	private static RewardedVideoManager _instance;
	private static readonly string AdsCounterKey = "AdsCounter";

	private State _state;

	private bool _requireFullAds;
	private float _showCallTimeStamp;

	private System.Action<bool> _onShow;
	private List<IRewardedVideoProvider> _providers = new List<IRewardedVideoProvider>();

	private bool _prevMusicValue;

	#endregion


	#region API

	/// <summary>
	/// The callback gets true when the reward should be granted.
	/// </summary>
	public static void Show(System.Action<bool> OnShow, bool requireFullAds)
	{
		instance.ShowInternal(OnShow, requireFullAds);
	}

	/// <summary>
	/// True if any provider has a video ready; reading it also creates the instance.
	/// </summary>
	public static bool isVideoAvailable
	{
		get
		{
			for (int i = 0; i < instance._providers.Count; i++)
			{
				if (instance._providers[i].IsVideoAvailable)
				{
					return true;
				}
			}
			return false;
		}
	}

	#endregion

	#region Instance control

	/// <summary>
	/// AddComponent runs Awake at once, and Awake sets _instance, so the getter can return it.
	/// </summary>
	private static RewardedVideoManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject gameObject = new GameObject {name = "RewardedVideoManager"};
				gameObject.AddComponent<RewardedVideoManager>();
			}
			return _instance;
		}
	}

	#endregion

    /// <summary>
    /// A duplicate logs an error and returns before it is kept alive or gets providers.
    /// </summary>
    private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			Debug.LogError("Multiple instances of RewardedVideoManager are not allowed");
			return;
		}

		// keep instance alive during loading screens
		DontDestroyOnLoad(gameObject);


		_providers.Add(RewardedVideoProvider<VungleProvider>.instance);
		_providers.Add(RewardedVideoProvider<AdColonyProvider>.instance);

		_providers.Add(RewardedVideoProvider<UnityAdsProvider>.instance);

		foreach (var provider in _providers)
		{
			provider.WarmUp();
		}
	}

	/// <summary>
	/// The counter persists across calls; for example, stored value 4 with three providers gives
	/// index 1 and stores 5, so the next call prefers index 2.
	/// </summary>
	private int SelectDesiredProviderIndex()
	{
		int desiredProviderIndex = CachedKeyValueStorage.GetInt(AdsCounterKey, 0);
		CachedKeyValueStorage.SetInt(AdsCounterKey, desiredProviderIndex + 1);
		return desiredProviderIndex%_providers.Count;
	}

	#region Show function

	/// <summary>
	/// While a request is pending, any further call gets false at once and the pending request is
	/// left alone.
	/// </summary>
	private void ShowInternal(System.Action<bool> OnShow, bool requireFullAds)
	{

		if (_state == State.WaitForUser)
		{
			_requireFullAds = requireFullAds;
			_state = State.WaitForProvider;
			_showCallTimeStamp = Time.realtimeSinceStartup;
			_onShow = OnShow;
			StartCoroutine(ShowCoroutine());
		}
		else
		{
			Debug.LogError("RewardedVideoManager.Show is called before completion of previous call");
			if (OnShow != null)
			{
				OnShow(false);
			}
		}
	}

	private System.Collections.IEnumerator ShowCoroutine()
	{
		// In the editor no video plays and the caller gets true.
		if (Application.isEditor)
		{
			ReportResult();
			yield break;
		}

		// Offline counts as a technical error, so the caller gets the negation of requireFullAds.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Rewarded video failed, because internet is not reachable");
			ReportResult(true);
			yield break;
		}

		// select provider with controlled sequence and rotation
		int desiredProviderIndex = SelectDesiredProviderIndex();
		IRewardedVideoProvider selectedProvider = null;

		// Each frame the scan starts at the preferred provider; a later available one is kept as a
		// fallback, and polling goes on until the preferred one is picked or the time runs out.
		while (_state == State.WaitForProvider && _providers.Count > 0 && selectedProvider != _providers[desiredProviderIndex] && !CheckTimeOut())
		{
			for (int i = 0; i < _providers.Count; i++)
			{
				IRewardedVideoProvider provider = _providers[(i + desiredProviderIndex)%_providers.Count];

				// make one full round and select nothing
				if (provider == selectedProvider)
				{
					break;
				}

				if (provider.IsVideoAvailable)
				{
					selectedProvider = provider;
					break;
				}
			}
			yield return null;
		}

		// video is not available at all
		if (selectedProvider == null)
		{
			Debug.Log("Reward video failed, because there is no ads available for this user");
			ReportResult(false, false, true);
			yield break;
		}

		// video available, use it
		if (selectedProvider.IsVideoAvailable &&
		    selectedProvider.ShowVideo(OnRewardedVideoFinished))
		{
			StatisticsManager.LogScreen("VideoAds_" + selectedProvider.Name);

			Debug.Log("Rewarded video begin (" + selectedProvider.GetType().Name + ")");
			_prevMusicValue = MusicManager.IsMusicEnable;
			MusicManager.IsMusicEnable = false;
		}
		else
		{
			Debug.Log("Failed to start rewarded video (" + selectedProvider.GetType().Name + ")");
			ReportResult(true);
			yield break;
		}
	}

	/// <summary>
	/// Cancelled gives false, Failed gives the negation of requireFullAds, and Succeeded gives
	/// true.
	/// </summary>
	private void OnRewardedVideoFinished(RewardedVideoShowResult result)
	{
		if (SingletonMonoBehaviour<ScreenController>.instance.currentScreen != null)
		{
			StatisticsManager.LogScreen(SingletonMonoBehaviour<ScreenController>.instance.currentScreen.name);
		}
		Debug.Log("Rewarded video end (" + result.ToString() + ")");
		MusicManager.IsMusicEnable = _prevMusicValue;

		if (result == RewardedVideoShowResult.Cancelled)
		{
			ReportResult(false, true);
		}
		else if (result == RewardedVideoShowResult.Failed)
		{
			ReportResult(true);
		}
		else if (result == RewardedVideoShowResult.Succeeded)
		{
			ReportResult();
		}
	}

	#endregion

	#region Reports

	/// <summary>
	/// For example, with requireFullAds false a technical error or timeout still grants the reward;
	/// the state check stops a second callback after a reset.
	/// </summary>
	private void ReportResult(bool technicalError = false, bool closedByUser = false, bool timeOut = false)
	{
		if (_onShow != null && _state != State.WaitForUser)
		{
			if (closedByUser)
			{
				_onShow(false);
			}
			else if (timeOut)
			{
				_onShow(!_requireFullAds);
			}
			else if (technicalError)
			{
				_onShow(!_requireFullAds);
			}
			else
			{
				_onShow(true);
			}
		}

		_state = State.WaitForUser;
	}

	/// <summary>
	/// For example, a request made at 10.0 s times out once real time passes 12.0 s.
	/// </summary>
	private bool CheckTimeOut()
	{
		return _state == State.WaitForProvider && Time.realtimeSinceStartup - _showCallTimeStamp > TimeOut;
	}

	#endregion
}
