/*
 * Shows the free gift held by the static giftModel, which must be set before the screen runs. One
 * touch area starts the gift animation while a gift is available; another, active only during
 * playback, skips it. When playback ends or is skipped, the donut counter tweens from 0 to the
 * gift amount and the gift is collected. The controller's second callback then continues the game
 * session if one is in use, or opens ResultScreen.
 */
using UnityEngine;
using System.Linq;

public class FreeGiftScreen : IScreen
{
	public static IHaveGift giftModel { get; set; }

	[SerializeField]
	private FreeGiftController2d	giftController;
	[SerializeField]
	private GameObject				touchAreaGetGift;
	[SerializeField]
	private GameObject				touchAreaStopAnimation;

	[Header ("Donuts")]
	[SerializeField] GameObject		donutsRoot;
	[SerializeField] GameObject		donutsSunlight;
	[SerializeField] DonutsTweener	donutsTweener;
	private bool					_inited = false;

	private bool isEnableGift
	{
		get { return giftModel.isEnableGift; }
	}

	private int donuts
	{
		get { return giftModel.donutsGift; }
	}

	void Awake ()
	{
		UIEventListener.Get(touchAreaGetGift).onClick += onTouchAreaGetGiftClick;
		// Skipping goes straight to OnFinishPlay with the faster count.
		UIEventListener.Get(touchAreaStopAnimation).onClick += go => StopAnimationAndCollectGift();
	}

	private void CollectGift()
	{
		giftModel.Collect();
	}

	void Start ()
	{
		_inited = true;
		Repaint();
	}

	private void onFinishedTween()
	{
		ActivateDonutsRoot(false);
		if (GamePlaySession.used)
		{
			GamePlaySession.Continue();
		}
		else
		{
			SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<ResultScreen>();
		}
	}

	private void onTouchAreaGetGiftClick (GameObject go)
	{
		if (giftController.isPlaying)
		{
			Debug.LogError("onTouchAreaGetGiftClick giftController is playing already!!");
			return;
		}
		
		StartGiftAnimation();

		touchAreaGetGift.SetActive(false);
	}

	private void StopAnimationAndCollectGift()
	{
		giftController.StopAnimation();
		OnFinishPlay(true);
	}

	private void StartGiftAnimation()
	{
		ActivateDonutsRoot(true);

		// Before playback the counter shows the full amount, with both tween ends set to it.
		donutsTweener.value = donuts;
		donutsTweener.from = donuts;
		donutsTweener.to = donuts;
		giftController.Play(donuts,
			() => { OnFinishPlay(); },
			() => { onFinishedTween(); });
	}

	/// <summary>
	/// Restarts the counter from 0 to the gift amount, taking 1 s when skipped and 2 s otherwise
	/// and ignoring time scale. It clears onFinished listeners, then collects the gift and updates
	/// the touch area.
	/// </summary>
	private void OnFinishPlay(bool increaceSpeed = false)
	{
		donutsTweener.tweenFactor    = 0f;
		donutsTweener.from           = 0;
		donutsTweener.to             = donuts;
		donutsTweener.duration = increaceSpeed ? 1.0f : 2.0f;
		donutsTweener.ignoreTimeScale = true;
		donutsTweener.onFinished.Clear();
		donutsTweener.PlayForward();

		CollectGift();
		Repaint();
	}
	
	void OnEnable ()
	{
		if (_inited)
		{
			Repaint();
		}
	}

	/// <summary>
	/// The skip area follows the playing state; once idle with a gift available, the donuts are
	/// hidden and the get-gift area is shown again.
	/// </summary>
	void LateUpdate()
	{
		touchAreaStopAnimation.SetActive(giftController.isPlaying);
		if (giftController.isPlaying)
		{
			return;
		}
		if (isEnableGift)
		{
			ActivateDonutsRoot(false);
			Repaint();
		}
	}

	private void Repaint()
	{
		touchAreaGetGift.SetActive(isEnableGift);
	}

	private void ActivateDonutsRoot(bool activate)
	{
		donutsRoot.SetActive(activate);
		donutsSunlight.SetActive(activate);
	}

	private string ToStringTimer()
	{
		return giftModel.ToStringTimer();
	}
}
