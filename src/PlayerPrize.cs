using UnityEngine;

/// <summary>
/// Приз для Игрока, которого можно открыть за игровую валюту (Донаты).
/// Приз - это какая-то конкретная машина открывая которую у игрока
/// появится новый игровой ресурс.
/// </summary>
public static class PlayerPrize
{
	private static int DONUTS_FOR_PRIZE = 500;
	private static int _donutsForPrize = DONUTS_FOR_PRIZE;

	public static int donutsForPrize
	{
		get { return _donutsForPrize; }
		// A negative value restores the default of 500; 0 is kept and makes the prize free.
		set { _donutsForPrize = value >= 0 ? value : DONUTS_FOR_PRIZE; }
	}

	// количество донатов, которых не хватает до приза
	public static int donutsNeededForPrize
	{
		get{ 
		    int nd = donutsForPrize - SingletonMonoBehaviour<PlayerProfile>.instance.Donuts;
			// Clamped to the price range, e.g. price 500 with 620 donuts gives 0, with 120 gives
			// 380.
			nd = Mathf.Clamp(nd, 0, donutsForPrize);
			return nd;
		}
	}

	public static bool isEnoughDonuts
	{
		get { return donutsNeededForPrize == 0; }
	}


	// id названия машины, открывая которую Игрок получит доп. приз. 
	// Например, если null, отркоет случайную. Если к этому id уже есть доступ - будет открыта еще одна случайная 
	public static string needOpenCar { get; set; }


	// Иконка приза. Либо null, если пока неизвестна иконка машины, которая будет в призе
	public static Texture2D prizeIcon
	{
		get
		{
			Texture2D icon = null;
			if(!string.IsNullOrEmpty(needOpenCar))
			{
				// выбираем префаб
				PlayerCar carPrefab = SingletonMonoBehaviour<PlayerCarLibrary>.instance.CarsPrefabs.Find(a => a.name == needOpenCar);
				if(carPrefab)
				{
					icon = carPrefab.Icon;
				}
			}
			return icon;
		}
	}


	/// <summary>
	/// Открыть конкретный приз за донаты
	/// </summary>
	/// <returns>The current needed car name</returns>
	public static string OpenCarForDonuts()
	{
		if(isEnoughDonuts)
		{
			// искомый или случайный приз, то есть нид приз
			string openCarName;

			// Если задан конкретный приз и его еще не купили
			if(!string.IsNullOrEmpty(needOpenCar) && SingletonMonoBehaviour<PlayerProfile>.instance.IsCarLocked(needOpenCar))
			{
				// открываем конкретный приз
				openCarName = needOpenCar;
				// The specific car is used only if it is still locked; otherwise a random car is
				// unlocked.
				SingletonMonoBehaviour<PlayerProfile>.instance.UnlockCar(openCarName, false);
			}
			else
			{
				// выбираем приз случайно
				openCarName = SingletonMonoBehaviour<PlayerProfile>.instance.UnlockRandomCar(false);
			}

			// снимаем донаты с игрока
			if(!string.IsNullOrEmpty(openCarName))
			{
				// Donuts are taken only when a car was really unlocked, so an empty name costs
				// nothing.
				SingletonMonoBehaviour<PlayerProfile>.instance.ChangeDonuts(-donutsForPrize, false);
			}
			// сбрасываем костыль
			needOpenCar = null;
			// следующий приз покупается за донаты возвращаем стоимость приза по умолчанию
			// а если хотим специальный приз, укажем перед покупкой новый need prize
			donutsForPrize = -1;
			return openCarName;
		}
		else
		{
			Debug.LogErrorFormat("Not enough money for prize! Player gold = {0}, but need {1}", SingletonMonoBehaviour<PlayerProfile>.instance.Donuts, donutsForPrize);
		}
		// Returned when there are not enough donuts, matching the no-car case.
		return string.Empty;
	}
}
