/*
 * Rewrites the label in every LateUpdate as unlocked cars over total cars, for example "3/12".
 */
using UnityEngine;

public class WidgetUnlockCar : Widget
{
	[SerializeField]
	UILabel unlockCarTxt;

	void LateUpdate()
	{	
		unlockCarTxt.text = string.Format("{0}/{1}", PlayerProfile.instance.UnlockedCarCount, PlayerCarLibrary.instance.Cars.Count);
	}
}
