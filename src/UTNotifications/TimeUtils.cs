/*
 * Converts a time offset or a count of minutes, hours, days or weeks into whole seconds.
 */
using System;

namespace UTNotifications
{
	public sealed class TimeUtils 
	{
		public static int ToSecondsFromNow(DateTime dateTime) 
		{
			// Uses local time. Past dates give negative values, and the fraction is truncated, so
			// 90.7 s becomes 90.
			return (int)(dateTime - DateTime.Now).TotalSeconds;
		}
		public static int MinutesToSeconds(int minutes) 
		{
			return minutes * 60;
		}
		
		public static int HoursToSeconds(int hours) 
		{
			return hours * 60 * 60;
		}
		
		public static int DaysToSeconds(int days) 
		{
			return days * 60 * 60 * 24;
		}
		
		public static int WeeksToSeconds(int weeks) 
		{
			return weeks * 60 * 60 * 24 * 7;
		}
	}
}
