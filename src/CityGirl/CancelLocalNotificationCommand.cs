/*
 * Cancels the local notifications when a non-empty build id was stored for the last session. Any
 * exception is logged with its stack trace instead of escaping the command.
 */
using System;
using TabTale.Data;
using strange.extensions.command.impl;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class CancelLocalNotificationCommand : Command
    {
		public CancelLocalNotificationCommand() { }

		public override void Execute()
        {
			try
            {
				DataElement runData;
				bool isFirstTime = PlayerPrefs.GetValue(PlayerPrefsKeys.LastSessionVersion, out runData);
				string lastrunBuildId = String.Empty;
				if(isFirstTime)
                {
                    // A null or empty buildId becomes String.Empty, so only a real stored id leads
                    // to cancellation.
                    lastrunBuildId = (string)runData["buildId"];
					if (String.IsNullOrEmpty(lastrunBuildId))
                    {
						lastrunBuildId = String.Empty;
					}
				}

				if(lastrunBuildId != String.Empty)
                {
					CityGirlNotificationService.CancelNotifications();
				}
			}
            catch(Exception ex)
            {
				Logger.LogError(LoggerModules.LocalNotifications, String.Format("error trying to cancel local notifications:{0}\n{1}", ex.Message, ex.StackTrace));
			}
		}

	}
}
