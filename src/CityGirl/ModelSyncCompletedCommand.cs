/*
 * Runs once model sync completes and sends the player into the game. It picks the opening scene; a
 * mandatory tutorial overrides it with the current step's scene, and Home is the fallback when the
 * name is empty. It then recalculates energy, resets modals, arms FirstSceneAfterLoginSignal and
 * leaves the mission task on a new day. Switching scene comes last.
 */
using System;
using UnityEngine;
using TabTale;
using strange.extensions.command.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
    public class ModelSyncCompletedCommand : Command
    {
        // Injects
        [Inject]	public ISceneManager                sceneManager                { get; set; }
		[Inject]	public TutorialStateModel			tutorialStateModel			{ get; set; }
		[Inject]	public IModalityManager				modalityManager				{ get; set; }
		[Inject]	public FirstSceneAfterLoginSignal	firstSceneAfterLoginSignal	{ get; set; }
		[Inject]	public PlayerStateModel 			playerStateModel 			{ get; set; }
		[Inject]	public MissionStateModel 			missionStateModel 			{ get; set; }
		// Injects

		public override void Execute()
        {
			DebugLoadingView.SetText("=ModelSyncCompletedCommand done");
			String scene = TabTale.SceneManager.SceneManager.GetOpeningScene(SceneUtils.FirstSceneToLoad);
			if(tutorialStateModel.IsTutorialMandatory == true) {
				scene = tutorialStateModel.currentStepData.scene;
			}
            // Covers a tutorial step with no scene as well as an empty opening scene.
            if (scene.IsNullOrEmpty())
            {
                scene = SceneUtils.FirstSceneToLoad;
            }
			
			playerStateModel.RecalculateEnergy();
			modalityManager.Reset();

			firstSceneAfterLoginSignal.IsArmed = true;
			if(NewDayUtil.IsNewDay())
				missionStateModel.LeaveTask();
			
			sceneManager.SwitchScene(scene);
        }

    }
}
