/*
 * Shows the new-car announcement once per app version. The last announced version sits in
 * key-value storage. On Start, a fresh install (no stored version and no played sessions) records
 * the current version and gets no announcement. Otherwise, when the stored version differs, a
 * coroutine waits for the main menu, pushes each car's name to NewCarAvailableScreen, opens it and
 * stores the current version.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JCSystemInfo;
using UnityEngine.UI;
using System;

public class PlayerCarAnnounceManager : MonoBehaviour
{
    [SerializeField]
    private List<PlayerCar> carsForAnnounce;

    private static string app_version
    {
        get { return CachedKeyValueStorage.GetString("announce_app_version"); }
        set { CachedKeyValueStorage.SetString("announce_app_version", value); }
    }

    private static bool isAvailableAnnounce
    {
        get
        {
            return JCSystemInfo.SystemInfo.Version != app_version;
        }
    }

    public void ShowNewCarsAnnounce()
    {
        for(int count = 0; count < carsForAnnounce.Count; count++)
        {
            NewCarAvailableScreen.PushCarToRender(carsForAnnounce[count].name);
        }

        ScreenController.instance.SelectScreen<NewCarAvailableScreen>(false);
        // Storing the version after showing the screen stops the announcement from repeating until
        // the version changes.
        app_version = JCSystemInfo.SystemInfo.Version;
    }

    private void Start()
    {
        if (string.IsNullOrEmpty(app_version) && PlayerProfile.instance.playedSessions == 0)
        {
            app_version = JCSystemInfo.SystemInfo.Version;
        }

        if (isAvailableAnnounce)
        {
            StartCoroutine(ShowAdvert());
        }
    }

    /// <summary>
    /// Waits one frame, then polls every frame until the main screen is the current screen, and
    /// only then shows the announcement.
    /// </summary>
    IEnumerator ShowAdvert()
    {
        yield return null;

        var mainMenu = ScreenController.instance.GetScreen<MainScreen>();

        while (ScreenController.instance.currentScreen != mainMenu)
        {
            yield return null;
        }

        ShowNewCarsAnnounce();
    }

}
