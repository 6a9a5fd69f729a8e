using System;
using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// A local notification as it was scheduled.
	/// </summary>
	public interface ILocalGameNotifiation
	{
		string Title { get; }

		string Body { get; }

		string Image { get; }

		DateTime Time { get; }
	}

	/// <summary>
	/// Schedules local notifications and lists the ones still pending.
	/// </summary>
	public interface ILocalNotificationServices
	{
		ILocalGameNotifiation Schedule(string title, string body, string image, DateTime time);

		IEnumerable<ILocalGameNotifiation> Pending { get; }
	}
}
