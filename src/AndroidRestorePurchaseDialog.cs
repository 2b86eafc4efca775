/*
 * Shows a one-button message box with the result when a store restore of purchases finishes, but
 * only if the user started the restore. The handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Message box for show restore result
/// </summary>
public class AndroidRestorePurchaseDialog : MonoBehaviour
{
	[SerializeField, Localized] string messageTitleOk = string.Empty;
	[SerializeField, Localized] string messageTitleFail = string.Empty;
	[SerializeField, Localized] string messageOkButton = "OK";	

	void Start()
	{
		Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
	}

	void OnDestroy()
	{
		Soomla.Store.StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
	}

	void OnRestoreTransactionsFinished(bool success)
	{
		if(InAppStore.isCallForRestorePurchaseByUser)
		{
			Show(success? messageTitleOk : messageTitleFail);
		}
	}

	public void Show(string msg)
	{
		// While another dialog is open, the message is dropped, not queued.
		if(!AndroidApplicationDialog.isVisible)
		{
			AndroidApplicationDialog.Show(msg, messageOkButton);
		}
	}
}
