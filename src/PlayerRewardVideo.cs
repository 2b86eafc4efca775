/*
 * Exposes the video reward as a gift that is ready when Rewards.Video is and worth its Donuts.
 * Collect credits them to the profile, flushes storage at once, then calls NextReward; collecting
 * while not ready only logs an error.
 */
using UnityEngine;

/// <summary>
/// Donuts for a watched rewarded video, limited by the Rewards.Video cooldown.
/// </summary>
public class PlayerRewardVideo : SingletonMonoBehaviour<PlayerRewardVideo>, IHaveGift
{
    public bool isEnableGift
    {
        get { return Rewards.Video.IsRewardReady; }
    }

    public int donutsGift
    {
        get { return isEnableGift ? Rewards.Video.Donuts : 0; }
    }

    public void Collect()
    {
        if (Rewards.Video.IsRewardReady)
        {
            Debug.LogFormat("Collect video reward. add {0} donuts ", donutsGift);
            // Runs before NextReward, while donutsGift still reports the ready amount rather than
            // 0.
            SingletonMonoBehaviour<PlayerProfile>.instance.ChangeDonuts(donutsGift, true);
            Rewards.Video.NextReward();
        }
        else
        {
            Debug.LogError("Collect. PlayerRewardVideo is not enable!!!");
        }
    }

    public string ToStringTimer()
    {
        return Rewards.Video.TimeToRewardNiceString;
    }
}
