/*
 * Car-unlock achievement whose Unlock adds 1 when the car matches its id.
 */
using UnityEngine;
using System;

public class AchievementUnlockCar : Achiev, IAchievUnlockCar
{
	public string carId { get; private set; }

	void Awake()
	{
		// Takes the second '_'-separated part of the object name, so "ach_bat" gives "bat". A name
		// without '_' makes this throw.
		carId = name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries)[1];
	}

	public void Unlock(string car)
	{
		if (car == carId)
		{
			SaveData(1f);
		}
	}

	public override float Progress()
	{
		return GetData();
	}
}
