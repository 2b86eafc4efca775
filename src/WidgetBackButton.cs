/*
 * Pops the current screen on a button click or the Escape key. enableInput blocks both and
 * switches the button's collider on or off to match.
 */
using UnityEngine;

public class WidgetBackButton : Widget
{
	[SerializeField]
	UIButton _button;

	bool _enableInput = true;
	public bool enableInput
	{
		get { return _enableInput; }
		set { _enableInput = value; _button.GetComponent<Collider>().enabled = value; }
	}

	void Awake()
	{
		_button.onClick.Add(new EventDelegate(OnBackButtonClick));
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackButtonClick();
		}
	}

	void OnBackButtonClick()
	{
		if (!enableInput)
			return;

		ScreenController.instance.PopScreen();
	}
}
