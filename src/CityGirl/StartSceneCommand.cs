/*
 * When a scene starts, sends a notification for any mission on call, fires both first-scene
 * signals and then clears the loading-phase flag, only after those signals.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class StartSceneCommand : Command
	{
		
		[Inject]
		public string sceneName { get; set; }
		
		[Inject]
		public MissionStateModel missionStateModel { get; set; }
		
		[Inject]
		public MissionNotificationSignal missionNotificationSignal { get; set; }
		
		[Inject]
		public FirstSceneStartedSignal firstSceneStartedSignal{ get; set; }
		
		[Inject]
		public FirstSceneAfterLoginSignal firstSceneAfterLoginSignal{ get; set; }
		
		[Inject]
		public IModalityManager IModalityManager { get; set; }

		public override void Execute()
		{
			MissionData missionOnCall = missionStateModel.GetMissionOnCall();
			
			// Null means no mission is on call, and no notification is sent.
			if (missionOnCall != null)
			{
				missionNotificationSignal.Dispatch(missionOnCall);
			}
			
			firstSceneStartedSignal.Dispatch();
			firstSceneAfterLoginSignal.Shoot();
			GamePhaseLoadedUtil.isInLoadingPhase = false;
		}
	}
}
