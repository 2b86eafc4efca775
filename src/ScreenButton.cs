/*
 * Switches to a configured screen when clicked, but only after waiting until the end of the frame,
 * so the switch happens outside the click handling. MainAndRestart is not a real screen: it
 * restarts gameplay and then shows the main screen.
 */
using System.Collections;
using UnityEngine;

public class ScreenButton : MonoBehaviour {
    [SerializeField]
    private ScreenType screen; 

    void OnClick() {
        StartCoroutine(WaitAndSelectScreen());
    }

    IEnumerator WaitAndSelectScreen() {
        yield return new WaitForEndOfFrame();

        SetScreen(screen); 
    }

    public static void SetScreen(ScreenType type) {
        // MainAndRestart has no screen name in ScreenTypeConverter, so it must be handled here
        // instead of being passed through.
        if (type == ScreenType.MainAndRestart) {
            SingletonMonoBehaviour<GamePlay>.instance.Restart();
            SingletonMonoBehaviour<ScreenController>.instance.SelectScreen(ScreenType.Main);
        }
        else {
            SingletonMonoBehaviour<ScreenController>.instance.SelectScreen(type);
        }
    }
}
