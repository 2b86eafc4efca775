/*
 * Wraps the free gift reward as an IHaveGift. Donuts are offered only while the reward is ready,
 * and Collect credits them to the profile, then restarts the countdown.
 */
using UnityEngine;

/// <summary>
/// Подарок для игрока, дающий определённое количество донатов.
/// </summary>
public class PlayerFreeGift : SingletonMonoBehaviour<PlayerFreeGift>, IHaveGift
{
	public bool isEnableGift
	{
		get { return Rewards.Gift.IsRewardReady; }
	}

	public int donutsGift
	{
		get { return isEnableGift ? Rewards.Gift.Donuts : 0; }
	}

	public bool showTimerAfterGetGift { get { return true; }}

	public void Collect()
	{
		if(Rewards.Gift.IsRewardReady)
		{
			// donutsGift is read before NextReward, while the reward is still ready, so it gives
			// the real amount, not 0.
			Debug.LogFormat("Collect free gift. add {0} donuts ", donutsGift);
			// начисляем донаты
			SingletonMonoBehaviour<PlayerProfile>.instance.ChangeDonuts(donutsGift, true);
			// запускаем отсчёт до следующего подарка
			Rewards.Gift.NextReward();
		}
		else
		{
			Debug.LogError("Collect. PlayerFreeGift is not enable!!!");
		}
	}

	public string ToStringTimer()
	{
		return Rewards.Gift.TimeToRewardNiceString;
	}


}
