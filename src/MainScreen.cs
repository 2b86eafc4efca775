/*
 * Main screen whose tap-to-play button tells the gameplay singleton that the player wants to
 * start.
 */
using UnityEngine;

public class MainScreen : IScreen
{
    [SerializeField] UIButton TapToPlayButton;

    private void Awake()
    {
        TapToPlayButton.onClick.Add(new EventDelegate(OnTapToPlayButtonClick));
    }

    void Update()
    {

    }

    private void OnTapToPlayButtonClick()
    {
        GamePlay.instance.NotifyUserTapToPlay();
    }
}
