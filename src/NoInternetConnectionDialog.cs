using UnityEngine;

/// <summary>
/// Диалог отсутствия интернет соединения
/// </summary>
public class NoInternetConnectionDialog : SingletonMonoBehaviour<NoInternetConnectionDialog>
{
	[SerializeField, Localized] string messageText = "No internet connection";
	[SerializeField, Localized] string messageTitle = "Error";
	[SerializeField, Localized] string messageOkButton = "OK";

	public void Show()
	{
		// show only one dialog at a time
		if(!AndroidApplicationDialog.isVisible)
		{
			// messageTitle is never shown; only the text and one OK button reach the dialog.
			AndroidApplicationDialog.Show(messageText, messageOkButton);
		}
	}
	
}
