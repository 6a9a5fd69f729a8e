using System;
using UnityEngine;

namespace TabTale.CityGirl
{
public class FormattedCountDownView : CountDownView
{
	public override string GetFormattedTime(TimeSpan time)
	{
		// A format with four placeholders splits into five pieces on '{'; only then are unit
		// suffixes passed as the second and fourth arguments.
		string[] items = timeFormat.Split(new char[] { '{' });
		if (items.Length == 5)
		{
			// Over an hour shows hours and minutes, otherwise minutes and seconds.
			// TotalHours is checked and printed, so 25h 10m shows as 25h 10m.
			if (time.TotalHours >= 1)
			{
				string txt = string.Format(timeFormat, (int)time.TotalHours, "h", time.Minutes, "m");
				return txt;
			}
			else
			{
				string txt = string.Format(timeFormat, time.Minutes, "m", time.Seconds, "s");
				return txt;
			}
		}
		
		return base.GetFormattedTime(time);
	}
}
}
