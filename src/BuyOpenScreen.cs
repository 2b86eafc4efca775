/*
 * The go button selects the main screen first, then the car select screen with its flag set to
 * true.
 */
using UnityEngine;

public class BuyOpenScreen : IScreen
{
	[SerializeField]
	private UIButton goBtn;

	private void Awake()
	{
		goBtn.onClick.Add(new EventDelegate(goBtnOnClick));
	}

	private void goBtnOnClick()
	{
		SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<MainScreen>(false);
		SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<CarSelectScreen>(true);
	}
}
