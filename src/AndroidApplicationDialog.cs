using System;

using UnityEngine;

/// <summary>
/// Диалог вопроса, настоящей программы для Андроида
/// </summary>
public static class AndroidApplicationDialog
{
	/// <summary>
	/// Результат диалога. Согласие или отказ
	/// </summary>
	public enum Result
	{
		/// <summary>
		/// Numeric values are only used inside this class; callers compare against the enum names.
		/// </summary>
		Yes = 0,

		No = 1,
	}

	/// <summary>
	/// Wraps a Java OnClickListener so a dialog button press comes back to C# with a fixed result.
	/// </summary>
	private class ButtonListner : AndroidJavaProxy
	{
		Result _result;

		public ButtonListner(Result result) : base("android.content.DialogInterface$OnClickListener")
		{
			_result = result;
		}

		public void onClick(AndroidJavaObject dialog, int which)
		{
			ReportButton(_result);
		}
	}

	/// <summary>
	/// Back press or tapping outside cancels the dialog; that is reported as No so callers always
	/// get an answer.
	/// </summary>
	private class CancelListner : AndroidJavaProxy
	{
		public CancelListner(): base("android.content.DialogInterface$OnCancelListener")
		{
		}

		public void onCancel(AndroidJavaObject dialog)
		{
			ReportButton(Result.No);
		}
	}

	/// <summary>
	/// Holds one handler only; a second Show while a dialog is open keeps the first handler.
	/// </summary>
	private static event Action<Result> onResultCached;
	public static bool isVisible { get; private set; }

	/// <summary>
	/// Показать диалог
	/// </summary>
	/// <param name="messageTitle"></param>
	/// <param name="messageYes">Если пустое - кнопки не будет</param>
	/// <param name="messageNo">Если пустое - кнопки не будет</param>
	/// <param name="onResult"></param>
	public static void Show(string messageTitle, string messageYes = "", string messageNo = "",
	                        Action<Result> onResult = null)
	{
		// Localization runs before the visibility check, so it happens even when the call is
		// ignored.
		messageTitle = LocaleContainer.Process(messageTitle);
		messageYes = LocaleContainer.Process(messageYes);
		messageNo = LocaleContainer.Process(messageNo);

		// show only one dialog at a time
		if(!isVisible)
		{
			isVisible = true;
			// Stored before the dialog is built, because the Java listeners may fire on another
			// thread later.
			onResultCached = onResult;
			showDialog(messageTitle, messageYes, messageNo);
		}
	}
	static void ReportButton(Result result)
	{
		// Cleared first so a handler that opens a new dialog is not blocked by this one.
		isVisible = false;
		// invoke and clear handler
		if(onResultCached != null)
		{
			// Cleared before the call, so a handler that calls Show again keeps its new handler.
			var onResult = onResultCached;
			onResultCached = null;
			onResult(result);
		}
	}
	
	private static void showDialog(string messageTitle, string messageYes = "", string messageNo = "",
	                               bool cancelable = true)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// Android views must be built on the UI thread, so the builder work is posted there.
		jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			AndroidJavaObject builder = new AndroidJavaObject("android/app/AlertDialog$Builder", jo);
			builder.Call<AndroidJavaObject>("setMessage", messageTitle);
			builder.Call<AndroidJavaObject>("setCancelable", cancelable);
			
			// setup Yes-No if it needed
			// if no set - just close dialog (only for back button press!!!)
			if(!string.IsNullOrEmpty(messageYes))
				builder.Call<AndroidJavaObject>("setPositiveButton", messageYes, new ButtonListner(Result.Yes));
			
			// With both button texts empty the dialog only closes by cancel, which reports No.
			if(!string.IsNullOrEmpty(messageNo))
				builder.Call<AndroidJavaObject>("setNegativeButton", messageNo, new ButtonListner(Result.No));
			
			// cancel event on  back button press
			builder.Call<AndroidJavaObject>("setOnCancelListener", new CancelListner());
			
			AndroidJavaObject dialog = builder.Call<AndroidJavaObject>("create");
			dialog.Call("show");
		}));
	}

}
