using UnityEngine;

/// <summary>
/// Диалог предложения выхода из приложения для Андроида
/// </summary>
public class AndroidExitApplicationDialog : MonoBehaviour
{
	/// <summary>
	/// Found in Start, so an Escape press in Update before Start has run would hit a null
	/// controller.
	/// </summary>
	ScreenController		screenController;
	bool                    toQuit;

	[Localized]
	[SerializeField] string messageTitle = string.Empty;
	[SerializeField, Localized] string messageYes = "Yes";
	[SerializeField, Localized] string messageNo = "No";

	void Start()
	{
		screenController = SingletonMonoBehaviour<ScreenController>.instance;
	}

	/// <summary>
	/// Показать диалог
	/// </summary>
	public void Show()
	{
		// show only one dialog at a time
		if(!AndroidApplicationDialog.isVisible)
		{
			AndroidApplicationDialog.Show(messageTitle, messageYes, messageNo, onResult);
		}
	}

	void onResult(AndroidApplicationDialog.Result result)
	{
		if(result == AndroidApplicationDialog.Result.Yes)
		{
			// The quit is deferred to the next Update instead of called from the listener
			// callback.
			toQuit = true;
		}
	}

	void Update()
	{
		if(toQuit)
		{
			toQuit = false;
			Application.Quit();
		}

		// show exit dialog by back/escape button press
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Only screens without their own back button and not the gameplay screen open the exit
			// prompt.
			IScreen screen = screenController.currentScreen;
			// open exit dialog only on hame screen
			if(screen != null && !screen.showBackButton && screen.name != "GameplayScreen")
				Show();
		}
	}
}
