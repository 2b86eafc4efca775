/*
 * Offers a rewarded video while the PlayerRewardVideo gift is available. A click logs a statistics
 * event with value 100 and a Facebook app event, then shows the video or switches to the NoVideo
 * screen; a skip logs the same event with 0.
 */
using UnityEngine;

public class ResultScreenButtonEarnVideo : ResultScreenButton
{
    public override bool isEnable { get { return PlayerRewardVideo.instance.isEnableGift; } }
    public override ButtonType type { get { return ButtonType.EarnVideo; } }

    public override void OnClick()
    {
        StatisticsManager.LogEvent(StatisticsAction.PressRewardedVideo, StatisticsCategory.UserAction, string.Empty, 100);
        SocialFacebook.AppEvent("PressRewardedVideo");
        
        if (RewardedVideoManager.isVideoAvailable)
        {
            RewardedVideoManager.Show(onShowVideo, true);
        }
        else
        {
            ScreenController.instance.SelectScreen(ScreenType.NoVideo, true);
        }
    }

    public override void OnSkip()
    {
        StatisticsManager.LogEvent(StatisticsAction.PressRewardedVideo, StatisticsCategory.UserAction, string.Empty, 0);
    }

    private void onShowVideo(bool result)
    {
        // Only a successful video collects the reward and asks the slot to swap this button for
        // the countdown; otherwise the button stays.
        if (result)
        {
            PlayerRewardVideo.instance.Collect();
            NotifyChangeType(ButtonType.EarnVideoTimer);
        }
    }
}
