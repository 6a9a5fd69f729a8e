/*
 * Drives the tutorial step that starts the job of the step's mission. If that job is already in
 * progress, DoJob switches TutorialSwitch off at once; otherwise the mission view is opened.
 * Opening the panel while the job is delayed shows a skip hand and freezes the first mission item.
 * A HUD update naming the mission calls DoJob, and its removal calls ExecuteFinalStep with 1.1.
 */
using System.Linq;

namespace TabTale.CityGirl {
	public class TutorialStartJobCommand : TutorialStepCommand {
		public TutorialStartJobCommand () {

		}

		#region Dependencies

        [Inject]
        public JobConfigModel jobConfigModel { get; set; }
        [Inject]
        public JobStateModel jobStateModel { get; set; }
		[Inject]
		public MissionHudUpdateSignal missionHudUpdateSignal { get; set; }
		#endregion
		#region Members
		TutorialSwitch _tutorialSwitch;
		MissionsSidePanelView _missionPanel;
		#endregion
		public override void DoExecute () {
			base.DoExecute ();

			_missionPanel = UnityEngine.Object.FindObjectOfType<MissionsSidePanelView> ();
			_missionPanel.MissionToggleEvent += HandleMissionToggleEvent;
			missionHudUpdateSignal.AddListener (OnMissionUpdate);

            if (missionStateModel.IsJobInMissionInProgress(tutorialStepData.missionStartId))
                DoJob();
            else
                openMissionViewSignal.Dispatch(tutorialStepData.missionStartId, true);
		}

		void HandleMissionToggleEvent (bool isOpen)
		{
			if (isOpen) {
				if (missionStateModel.IsJobInMissionDelayed(tutorialStepData.missionStartId)) {
					ShowHand (TutorialHand.Location.TaskSkip);
					ToggleMissionHudFreeze (true);
				} else
					HideActiveHand ();
			}
		}

		void ToggleMissionHudFreeze (bool toggle)
		{
			try {
				// Only the first item of the mission list is frozen. Any exception, such as from
				// an empty list, is swallowed, so the toggle then does nothing.
				_missionPanel.missionList.ItemList [0].DontAllowInnerCollapse = toggle; 
			} catch (System.Exception) {
			}
		}

		void OnMissionUpdate (MissionHudUpdateData data)
		{
			// The hand is hidden on every HUD update, whether or not it concerns this mission.
			HideActiveHand ();
			var relevent = data.updatedMissions.FirstOrDefault (m => m.id == tutorialStepData.missionStartId);
			if (relevent != null) {
				DoJob ();
			} else {
				var revmoed = data.removedMisisons.FirstOrDefault (m => m.id == tutorialStepData.missionStartId);
				if (revmoed != null) {
					ExecuteFinalStep (1.1f);
				}
			}
		}

		void DoJob ()
		{
			ToggleMissionHudFreeze (false);
            TutorialSwitch tutorialSwitch = UnityEngine.Object.FindObjectOfType<TutorialSwitch>();
            tutorialSwitch.Switch(false);
		}

		protected override void RemoveListeners () {
			base.RemoveListeners ();
			missionHudUpdateSignal.RemoveListener (OnMissionUpdate);
			_missionPanel.MissionToggleEvent -= HandleMissionToggleEvent;
		}
	}
}
