/*
 * Animates the donut counter. Each LateUpdate compares the profile's count with the last value
 * seen; on a change, it plays the tweener from the old count to the new one and sets an "up" or
 * "down" animator bool, which is cleared when the tween finishes or the widget is enabled.
 */
using UnityEngine;

public class WidgetDonut : Widget
{
	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private DonutsTweener tweener;

    [SerializeField]
    private Transform donutIconTransform;

    [SerializeField]
    private float duration = 2f;

    private Camera _cam;

    /// <summary>
    /// Found lazily among the parents and cached; ScreenPosition uses it to give the icon's
    /// position in screen pixels.
    /// </summary>
    private Camera cam
    {
        get
        {
            if (_cam == null)
            {
                _cam = GetComponentInParent<Camera>();
            }
            return _cam;
        }
    }

    public Vector3 ScreenPosition
    {
        get
        {
            return cam.WorldToScreenPoint(donutIconTransform.position);
        }
    }

	public int Donuts
	{
		get { return PlayerProfile.instance.Donuts; }
	}

	int _cachedDonuts;
	string _animatorState;

	void Start()
	{
		_cachedDonuts = Donuts;
		tweener.ignoreTimeScale = true;
        tweener.value = Donuts;
		tweener.from = _cachedDonuts;
		tweener.to = Donuts;
		tweener.duration = duration;
		tweener.onFinished.Add(new EventDelegate(OnTweenerFinished));
	}

	void OnTweenerFinished()
	{
		if (!string.IsNullOrEmpty(_animatorState))
		{
			_animator.SetBool(_animatorState, false);
		}
	}

	void OnEnable()
	{
		OnTweenerFinished();
	}

	void LateUpdate()
	{
		if (_cachedDonuts != Donuts)
		{
			var dur = duration;
			var n = Mathf.Abs(_cachedDonuts - Donuts);
			// A change smaller than 10 plays in a quarter of the time, so at the default of 2
			// seconds a gain of 5 takes 0.5 seconds.
			if (n < 10) dur /= 4f;

			tweener.tweenFactor = 0;
			tweener.from = _cachedDonuts;
			tweener.to = Donuts;
			tweener.duration = dur;
			tweener.PlayForward();

			_animatorState = _cachedDonuts < Donuts ? "up" : "down";
			_animator.SetBool(_animatorState, true);
			_cachedDonuts = Donuts;
		}
	}
}
