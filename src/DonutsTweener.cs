/*
 * Counts a donut label from `from` to `to` as the tween runs, playing a tick sound each time the
 * shown number rises.
 */
using UnityEngine;

public class DonutsTweener : UITweener
{
	[SerializeField] UILabel donutsCountTxt;

	[HideInInspector] public int from;
	[HideInInspector] public int to;


	public int value
	{
		// Reads back from the label, so the label must always hold an integer.
		get { return int.Parse(donutsCountTxt.text); }
		set { donutsCountTxt.text = value.ToString(); }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// With from 0, to 50 and factor 0.3, the label shows 15.
		int newValue = (int)(from * (1 - factor) + to * factor);
		if (newValue > value)
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySfx2D(SoundEffect.MenuDonutCounter);
		}
		value = newValue;
	}
}
