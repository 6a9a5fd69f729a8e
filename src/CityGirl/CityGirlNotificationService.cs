using System;
using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The game's local notifications, through the UTNotifications manager. Nothing is scheduled
	/// until the player agreed to notifications (IsEnabled, kept in player prefs); the modal that
	/// asks shows at most once a session.
	/// </summary>
	public static class CityGirlNotificationService
	{
		private const string EnabledKey = "LocalNotificationsEnabled";

		private static int s_lastId;

		public static bool IsEnabled
		{
			get { return PlayerPrefs.GetValue(EnabledKey, false); }
			set { PlayerPrefs.SetValue(EnabledKey, value); }
		}

		public static bool IsShowModalThisSession { get; set; }

		public static bool CanShowModal()
		{
			return !IsEnabled && !IsShowModalThisSession;
		}

		/// <summary>
		/// Sets up the notifications manager; notifications the player taps open the game only.
		/// </summary>
		public static void Register()
		{
			UTNotifications.Manager.Instance.Initialize(false);
		}

		/// <summary>
		/// Schedules a notification with the app's name as title. The profile names the sound and
		/// look on the device, so soundName is only logged.
		/// </summary>
		public static void ScheduleNotification(DateTime when, string text, string soundName, string profile)
		{
			if (!IsEnabled)
				return;

			int id = ++s_lastId;
			UTNotifications.Manager.Instance.ScheduleNotification(when, Application.productName, text, id, profile);
			Logger.Log(string.Format("local notification {0} at {1} ({2}, {3}): {4}", id, when, profile, soundName, text));
		}

		public static void CancelNotifications()
		{
			UTNotifications.Manager.Instance.CancelAllNotifications();
		}
	}
}
