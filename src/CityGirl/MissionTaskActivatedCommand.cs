/*
 * Queues the notifications modal for an activated task only when three conditions hold: no
 * tutorial is active in the scene, the task is delayed, and the notification service allows a
 * modal. It then records that the modal was shown this session.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class MissionTaskActivatedCommand : Command
	{
		[Inject]
		public TaskData taskData{ get; set; }
	
		[Inject] public PlayerStateModel playerStateModel { get; set; }

		[Inject] public IModalityManager modalityManager { get; set; }

		[Inject] public TutorialStateModel tutorialStateModel { get; set; }

		public override void Execute()
		{
			if (tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				return;
			}

			if (!taskData.IsDelayed())
				return;
			
			if (!CityGirlNotificationService.CanShowModal()) 
				return;

			modalityManager.Add(new TabTale.AppModalHandle("Notifications/NotificationsModal"));

			CityGirlNotificationService.IsShowModalThisSession = true;
		}
	}
}
