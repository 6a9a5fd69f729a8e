/*
 * Rebuilds the device's local notification schedule when the app is paused, but only once game
 * initialization has finished. All pending notifications are cancelled first, so each pause
 * replaces the previous schedule instead of adding to it. Each scheduler reads one state model,
 * works out a device-local fire time and passes text, sound and profile to the notification
 * service. A scheduler skips when nothing is pending or when its lead time has already passed. The
 * reminders cover full energy, a general come-back reminder, jobs and tasks ending soon, available
 * tasks and rewards, the next party and borrowed items about to expire.
 */
using System;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class OnAppPauseLocalNotificationCommand : strange.extensions.command.impl.Command
    {
        /// <summary>
        /// These keys are looked up in the text config; TimeUntilGetBackToAppReminderKey is read
        /// from the general parameter config instead.
        /// </summary>
        private const string EnergyFullLocalNotificationKey = "EnergyFullLocalNotification";
        private const string GetBackToAppNotificationKey = "GetBackToAppNotificationTitle";
        private const string TimeUntilGetBackToAppReminderKey = "TimeUntilGetBackToAppReminder";
        private const string JobIsAboutToEndNotificiationKey = "JobIsAboutToEndNotification";
        private const string TaskIsAvailalbeNotificiationKey = "TaskIsAvailalbeNotificiation";
        private const string RewardIsAvailalbeNotificiationKey = "RewardIsAvailalbeNotificiation";
        private const string PartyIsReadyNotificiationKey = "PartyReadyLocalNotification";

        private const string PushNotificationSoundName = "push_notification.mp3";

        /// <summary>
        /// Profile names passed to the notification service. Energy is used for full-energy and
        /// borrowed-item notifications; GetBackToGame is used for the rest.
        /// </summary>
        public static class NotificiationProfiles
        {
            public const string Energy = "energy";
            public const string GetBackToGame = "get_back_to_game";
        }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        [Inject]
        public ServerTimeService serverTimeService { get; set; }

        [Inject]
        public JobStateModel jobStateModel { get; set; }

        [Inject]
        public MissionStateModel missionStateModel { get; set; }

        [Inject]
        public PartyInvitationSharedModel partyInvitationModel { get; set; }

        public override void Execute()
        {
            // If initialization hasn't finished, nothing is cancelled, so notifications scheduled
            // on an earlier pause stay in place.
            if (GameApplication.GameInitializer == null){
                return;
            }
            if (!GameApplication.GameInitializer.Done) {
                return;
            }

            Debug.Log("Executing OnAppPauseLocalNotificationCommand");
            // Cancelling runs before any scheduling, so the notifications set below are the only
            // ones pending afterwards.
            CityGirlNotificationService.CancelNotifications();
            ScheduleFullEnergyNotification();
            ScheduleGetBackToAppNotification();

            ScheduleJobAboutToEndNotificiation();
            ScheduleAvaialbleTaskNotificiation();
            ScheduleTaskAboutToEndNotificiation();
            ScheduleAvaialbleMissionRewardNotificiation();
            SchedulePartyReadyNotification();
            ScheduleBorrowAboutToExpireNotification();
        }

        /// <summary>
        /// Fires the configured number of minutes before the nearest job timeout. Example: 90
        /// minutes left with the default 30 gives a notification 60 minutes from now. With 20
        /// minutes left nothing is scheduled, because only a remaining time strictly above the
        /// threshold qualifies.
        /// </summary>
        private void ScheduleJobAboutToEndNotificiation()
        {
            string jobTimeout = jobStateModel.GetNearestJobTimeout();
            if (!jobTimeout.IsNullOrEmpty())
            {
                TimeSpan timeLeftInJob = serverTimeService.TimeLeft(jobTimeout );
                int notificationTimeInMinutes = generalParameterConfigModel.GetInt("TimeLimitNotificationTime",30);// In minutes
                if (timeLeftInJob.TotalMinutes > notificationTimeInMinutes)
                {
                    string pushNotificiationText = textConfigModel.GetText(JobIsAboutToEndNotificiationKey, "Come back before you'll lose your job!");
                    // The offset is added to the device clock, because the remaining time is a
                    // duration and not a server timestamp.
                    var pushNotificationStartTime = DateTime.Now.AddMinutes(timeLeftInJob.TotalMinutes - notificationTimeInMinutes);
                    CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.GetBackToGame);
                }
            }
        }

        /// <summary>
        /// Uses the same "TimeLimitNotificationTime" threshold and arithmetic as the job reminder,
        /// applied to the nearest task timeout.
        /// </summary>
        private void ScheduleTaskAboutToEndNotificiation()
        {
            TaskData task = missionStateModel.GetNearestTaskTimeout(true);
            if (task != null)
            {
                TimeSpan timeLeftInJob = serverTimeService.TimeLeft(task.GetTaskTimeout());
                int notificationTimeInMinutes = generalParameterConfigModel.GetInt("TimeLimitNotificationTime", 30);// In minutes
                if (timeLeftInJob.TotalMinutes > notificationTimeInMinutes)
                {
                    // The text key comes from the task itself, so different tasks can show
                    // different messages.
                    string pushNotificiationText = textConfigModel.GetText(task.GetTaskTimeoutNotificationTextKey(), "Task is about to end!");
                    var pushNotificationStartTime = DateTime.Now.AddMinutes(timeLeftInJob.TotalMinutes - notificationTimeInMinutes);
                    CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.GetBackToGame);
                }
            }
        }

        /// <summary>
        /// Fires at the nearest available task's timeout converted to local time, with no lead time
        /// subtracted.
        /// </summary>
        private void ScheduleAvaialbleTaskNotificiation()
        {
            TaskData specialTask = missionStateModel.GetNearestAvailableTask();
            if (specialTask != null)
            {
                string pushNotificiationText = textConfigModel.GetText(specialTask.GetConfig().availabilityNotificationTextId, "Task is available");
                DateTime pushNotificationStartTime = ServerTimeService.ToLocal(specialTask.GetTimeout());
                CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.GetBackToGame);
            }
        }

        /// <summary>
        /// Same timing as the available-task reminder, but for the nearest available mission
        /// reward; the text id comes from that task's config.
        /// </summary>
        private void ScheduleAvaialbleMissionRewardNotificiation()
        {
            TaskData specialTask = missionStateModel.GetNearestAvailableReward();
            if (specialTask != null)
            {
                string pushNotificiationText = textConfigModel.GetText(specialTask.GetConfig().availabilityNotificationTextId, "Reward is available");
                DateTime pushNotificationStartTime = ServerTimeService.ToLocal(specialTask.GetTimeout());
                CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.GetBackToGame);
            }
        }

        /// <summary>
        /// No reminder is scheduled when energy is already full. Otherwise it fires at the
        /// full-energy date, converted to device time.
        /// </summary>
        private void ScheduleFullEnergyNotification()
        {
            bool isFull = playerStateModel.IsFullEnergy();
            if (isFull)
            {
                return;
            }

            string pushNotificiationText = textConfigModel.GetText(EnergyFullLocalNotificationKey, string.Empty);
            DateTime pushNotificationStartTime = serverTimeService.LocalToDeviceTime(playerStateModel.GetFullEnergyDate());
            CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.Energy);
        }

        /// <summary>
        /// The delay is read in hours. A missing or non-positive value, such as the -1 default,
        /// logs an error and schedules nothing. Example: 24 gives the server-based local time plus
        /// 24 hours, converted to device time.
        /// </summary>
        private void ScheduleGetBackToAppNotification()
        {
            string pushNotificiationText = textConfigModel.GetText(GetBackToAppNotificationKey, "Come back, it's crazy here!");
            int getBackToAppReminderInHours = -1;

            getBackToAppReminderInHours = generalParameterConfigModel.GetInt(TimeUntilGetBackToAppReminderKey, -1);
            if (getBackToAppReminderInHours > 0)
            {
                DateTime pushNotificationStartTime = serverTimeService.GetLocalTime().AddHours(getBackToAppReminderInHours);
                pushNotificationStartTime = serverTimeService.LocalToDeviceTime(pushNotificationStartTime);
                CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.GetBackToGame);
            }
            else
            {
                Logger.LogError(LoggerModules.LocalNotifications, "can't parse time to next back to app reminder");
            }
        }

        private void ScheduleTaskIsAvailableNotificiation()
        {
            string pushNotificiationText = textConfigModel.GetText(TaskIsAvailalbeNotificiationKey, string.Empty);
            DateTime pushNotificationStartTime = serverTimeService.LocalToDeviceTime(playerStateModel.GetFullEnergyDate());
            CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.GetBackToGame);
        }

        /// <summary>
        /// Only the next future party gets a reminder. Its due date is converted from server time
        /// to local time and then to device time.
        /// </summary>
        private void SchedulePartyReadyNotification()
        {
            var party = partyInvitationModel.GetNextFutureParty();
            if (party != null)
            {
                string pushNotificiationText = textConfigModel.GetText(PartyIsReadyNotificiationKey, string.Empty);
                DateTime pushNotificationStartTime = serverTimeService.LocalToDeviceTime(ServerTimeService.ToLocal(party.dueDate));
                Debug.Log(string.Format("scheduling party available notification for {0}", pushNotificationStartTime));
                CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.GetBackToGame);
            }
            else
            {
                Debug.Log("No Upcoming parties to schedule");
            }
        }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public VisitParameterConfigModel visitParameterConfigModel { get; set; }
        /// <summary>
        /// Warns about the borrowed item closest to expiry a configured number of minutes ahead;
        /// with no borrowed item it only logs a warning.
        /// </summary>
        private void ScheduleBorrowAboutToExpireNotification()
        {
            InventoryItemData item = inventoryStateModel.GetNearestExpiredItem();
            if (item == null)
            {
                Logger.LogWarning(LoggerModules.LocalNotifications,string.Format("no borrowed items"));
                return;
            }

            DateTime dueDate = serverTimeService.LocalToDeviceTime(ServerTimeService.ToLocal(item.expiry));
            int notificationTimeMinutes = generalParameterConfigModel.GetInt("ItemExpirtyNotificationTime", 30);// In minutes
            // Example: an expiry at 14:00 device time with the default 30 gives 13:30. If the
            // device clock already reads 13:40, the check below skips the notification.
            DateTime pushNotificationStartTime = dueDate.AddMinutes(-notificationTimeMinutes);

            // validate that notification is not scheduled too late
            if(DateTime.Compare(DateTime.Now , pushNotificationStartTime) > 0 )
            {
                Logger.LogWarning(LoggerModules.LocalNotifications, (item.GetConfig().name + " is about to expire in under " + notificationTimeMinutes + " minutes. skipping notification"));
                return;
            }

            // The "{item}" placeholder in the configured text is replaced with the item's config
            // name.
            string pushNotificiationText = visitParameterConfigModel.GetString("ExpiredItemNotificationText", "The {item} you borrowed will return soon to it’s owner. Make the most out of it!");
            pushNotificiationText = pushNotificiationText.Replace("{item}", item.GetConfig().name);

            Logger.LogWarning(LoggerModules.LocalNotifications,string.Format("scheduling item about to expire notification for {0}", pushNotificationStartTime));
            CityGirlNotificationService.ScheduleNotification(pushNotificationStartTime, pushNotificiationText, PushNotificationSoundName, NotificiationProfiles.Energy);
        }
    }
}
