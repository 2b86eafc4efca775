/*
 * An inspector-editable date whose year comes from the current clock, plus one when nextYear is
 * set.
 */
using System;
using UnityEngine;

[Serializable]
public class DateTimeSimple
{
	public bool nextYear;

	[Space(10f)]
	[Range(1f, 12f)]
	public int month;

	[Range(1f, 31f)]
	public int day;

	[Space(10f)]
	[Range(0f, 23f)]
	public int hour;

	[Range(0f, 59f)]
	public int minute;

	[Range(0f, 59f)]
	public int second;

	protected static DateTime now
	{
		get { return DateTime.Now; }
	}

	public DateTime dateTime
	{
		get
		{
			int year = now.Year + (nextYear ? 1 : 0);

			// The Range limits check each field alone, so day 31 in a 30-day month makes this
			// constructor throw.
			return new DateTime(year, month, day, hour, minute, second);
		}
	}
}
