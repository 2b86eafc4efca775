/*
 * Non-clickable countdown shown while the video reward is unavailable. Each LateUpdate, only after
 * activation through SetActive, it writes "in" plus the timer or, once the reward is available
 * again, asks the slot to switch back to EarnVideo.
 */
using UnityEngine;

public class ResultScreenButtonEarnVideoTimer : ResultScreenButton
{
    [SerializeField]
    private UILabel timerTxt;

    public override bool isEnable { get { return !PlayerRewardVideo.instance.isEnableGift; } }

    public override bool isClickable { get { return false; } }
    public override ButtonType type { get { return ButtonType.EarnVideoTimer; } }

    private void LateUpdate()
    {
        if (!isActive)
        {
            return;
        }

        if (!isEnable)
        {
            NotifyChangeType(ButtonType.EarnVideo);
            return;
        }

        timerTxt.text = string.Format("in {0}", PlayerRewardVideo.instance.ToStringTimer());
    }
}
