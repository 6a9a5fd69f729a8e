/*
 * Counts qualifying calls in PlayerPrefs. Once the count reaches the configured threshold, it
 * queues the notifications modal and restarts the count. It does nothing during a scene tutorial
 * or when notifications are already enabled.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class CheckLocalNotificitionModalCommand : Command
	{
		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

		[Inject]
		public IModalityManager modalityManager { get; set; }

		public override void Execute()
		{
			if(tutorialStateModel.IsTutorialActiveInCurrentScene)
				return;

			if(CityGirlNotificationService.IsEnabled)
				return;

			int sessionsToWaitForShow = generalParameterConfigModel.GetInt("SessionsForLocalNotificitionModal", 3);
			// With the default of 3, three calls raise the count from 0 to 3 and the fourth shows
			// the modal.
			if(CheckCount < sessionsToWaitForShow) {
				CheckCount++;
			}
			else {
				modalityManager.Add(new AppModalHandle("Notifications/NotificationsModal"), false);
				CheckCount = 0;
			}
		}

		public int CheckCount {
			get { return PlayerPrefs.GetValue("LocalNotificitioCheckCount", 0); }
			set { PlayerPrefs.SetValue("LocalNotificitioCheckCount", value); }
		}
	}
}
