/*
 * Shows only the icons for the running platform and opens the leaderboard UI on click. Awake maps
 * Android and iPhone to their icon lists and activates each list only when its key matches
 * Application.platform. On any other platform, including the editor, every icon is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderBoardSocialButton : MonoBehaviour
{
    private Dictionary<RuntimePlatform, List<GameObject>> icons;
    [SerializeField] private List<GameObject> iconsAndroid = new List<GameObject>();
    [SerializeField] private List<GameObject> iconsIOS = new List<GameObject>();

    void Awake()
    {
        icons = new Dictionary<RuntimePlatform, List<GameObject>>()
        {
            { RuntimePlatform.Android, iconsAndroid },
            { RuntimePlatform.IPhonePlayer, iconsIOS }
        };

        foreach (var icon in icons)
        {
            bool showIcon = icon.Key == Application.platform;
            icon.Value.ForEach(a => a.SetActive(showIcon));
        }
    }

    void OnClick()
    {
        SocialHelper.instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
}
