using System;
using System.Collections.Generic;

public partial class NotificationWithQuotes
{
	/// <summary>
	/// The days of a comma-separated list of three-letter forms ("mon,wed,fri"); an unknown one is
	/// left out.
	/// </summary>
	private static DayOfWeek[] SetDays(string days)
	{
		List<DayOfWeek> result = new List<DayOfWeek>();
		foreach (string day in days.Split(','))
		{
			DayOfWeek dayOfWeek;
			if (TryStringToDayOfWeek(day.Trim(), out dayOfWeek)) result.Add(dayOfWeek);
		}
		return result.ToArray();
	}
}
