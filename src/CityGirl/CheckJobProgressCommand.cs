/*
 * Uses two PlayerPrefs flags to track, across scene changes, whether the player left a work scene
 * while a job there was active. Entering PhotoStudio or Caffe records being at work and whether
 * that scene has jobs. Entering Map afterwards consumes both flags and fires ExitActiveJob.
 * Entering Home clears the work flag, and nothing runs during the first tutorial.
 */
using UnityEngine;
using strange.extensions.command.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
	public class CheckJobProgressCommand : Command
	{
		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
		
		[Inject]
		public JobStateModel jobStateModel { get; set; }
		
		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		[Inject]
		public TriggerMissionSignal triggerMissionSignal { get; set; }

		[Inject]
		public ISceneManager sceneManager { get; set; }

		[Inject]
		public string scene { get; set; }

		public override void Execute()
		{
			if(tutorialStateModel.IsFirstTutorialActive)
				return;

			Debug.Log ("CheckJobProgressCommand Execute");

			if(scene == "Home") {
				PlayerPrefs.DeleteKey("CheckJobProgressInWork");
			}
			else if(scene == "PhotoStudio" || scene == "Caffe") {
				PlayerPrefs.SetValue("CheckJobProgressInWork", true);
				PlayerPrefs.SetValue("CheckJobProgressHadActiveJob", jobStateModel.CountJobsForScene (scene) > 0);
			}
			else if(scene == "Map" && PlayerPrefs.GetValue("CheckJobProgressInWork", false)) {
				// The flag is reset before dispatching, so a later Map visit cannot fire the
				// trigger again.
				if(PlayerPrefs.GetValue("CheckJobProgressHadActiveJob", false)) {
					PlayerPrefs.SetValue("CheckJobProgressHadActiveJob", false);
					triggerMissionSignal.Dispatch("ExitActiveJob");
				}
				PlayerPrefs.SetValue("CheckJobProgressInWork", false);
			}
		}
	}
}
