/*
 * At startup, turns off logging, registers quitting the app as the reaction to injection
 * detection, and then opens the account log-in screen.
 */
using UnityEngine;

public class InitializationGame : SingletonMonoBehaviour<InitializationGame>
{
	void Start() {
		var _sec = new AndroidJavaClass("com.selsario.securelibrary.Wrapper");

		Debug.logger.logEnabled = false;
		Debug.logger.filterLogType = LogType.Error;

		InjectionDetection.Init(() => {
			Application.Quit();
		});
		ScreenController.instance.SelectScreen<AccountLogInScreen>(true);
	}
}
