using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the screen a tapped reminder points to. The detour waits until the screens are built and
/// no run is going on; after a gift taken on such a detour, Continue goes back to the screen that
/// was open before it.
/// </summary>
public static class GamePlaySession
{
    static Coroutine _pending;
    static IScreen _returnScreen;

    /// <summary>
    /// True from the opening of a gift detour until Continue.
    /// </summary>
    public static bool used { get; private set; }

    public static void ShowFreeGift()
    {
        Run(() => ShowGift(SingletonMonoBehaviour<PlayerFreeGift>.instance));
    }

    public static void ShowQuestGift()
    {
        Run(() => ShowGift(SingletonMonoBehaviour<PlayerQuestGift>.instance));
    }

    public static void ShowSlotMachine()
    {
        Run(() => SingletonMonoBehaviour<ScreenController>.instance.SelectScreen<SlotMachineScreen>());
    }

    /// <summary>
    /// Opens the result screen and presses its video button, if the video reward is ready.
    /// </summary>
    public static void ShowVideoOnResultScreen()
    {
        Run(() =>
        {
            if (!PlayerRewardVideo.instance || !PlayerRewardVideo.instance.isEnableGift)
            {
                return;
            }
            var screenController = SingletonMonoBehaviour<ScreenController>.instance;
            screenController.SelectScreen<ResultScreen>();
            screenController.GetScreen<ResultScreen>().ShowVideo();
        });
    }

    /// <summary>
    /// Ends the detour: back to the screen that was open before it, or the main screen.
    /// </summary>
    public static void Continue()
    {
        used = false;
        var screenController = SingletonMonoBehaviour<ScreenController>.instance;
        var screen = _returnScreen;
        _returnScreen = null;
        if (screen && screen != screenController.currentScreenPrefab)
        {
            screenController.SelectScreenByLink(screen, false);
        }
        else
        {
            screenController.SelectScreen(ScreenType.Main);
        }
    }

    /// <summary>
    /// Same as the result screen's gift buttons; a gift already taken opens nothing.
    /// </summary>
    static void ShowGift(IHaveGift giftModel)
    {
        if (giftModel == null || !giftModel.isEnableGift)
        {
            return;
        }
        var screenController = SingletonMonoBehaviour<ScreenController>.instance;
        _returnScreen = screenController.currentScreenPrefab;
        used = true;
        FreeGiftScreen.giftModel = giftModel;
        screenController.SelectScreen<FreeGiftScreen>();
    }

    /// <summary>
    /// A later tap replaces a detour still waiting.
    /// </summary>
    static void Run(Action action)
    {
        if (_pending != null)
        {
            CoroutineStarter.StopCoroutine(_pending);
        }
        _pending = CoroutineStarter.StartCoroutine(WaitAndRun(action));
    }

    /// <summary>
    /// Waits for the menu or the end of a run, so no screen is switched during play.
    /// </summary>
    static IEnumerator WaitAndRun(Action action)
    {
        while (!ScreenController.isInited
            || (GamePlay.state != GamePlay.State.WaitingPlayingGame && GamePlay.state != GamePlay.State.WaitingRestart))
        {
            yield return null;
        }
        _pending = null;
        action();
    }
}
