/*
 * Gives a named trigger event a configured percentage chance to activate a mission, and skips
 * entirely while a tutorial is active in the scene.
 */
using UnityEngine;
using System;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class TriggerMissionCommand : Command 
	{
		[Inject] public string triggerEvent { get; set;}
		[Inject] public MissionStateModel missionStateModel { get; set; }
		[Inject] public TutorialStateModel tutorialStateModel { get; set; }
		[Inject] public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
		private System.Random random = new System.Random();
		public override void Execute()
		{
			if (tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				return;
			}

			// For an event named E, the key read is "MissionTriggerChance_E"; a missing key falls
			// back to 100.
			string triggerEventKey = "MissionTriggerChance_" + triggerEvent;
			int triggerChance = generalParameterConfigModel.GetInt(triggerEventKey, 100);
			// Next(1, 100) excludes 100 and yields 1 to 99, so a chance of 0 never triggers and 99
			// or the default 100 always does.
			int randomNumber = random.Next(1, 100);
			if (randomNumber <= triggerChance)
			{
				missionStateModel.TriggerMissionActivation();
			}
		}
	}
}
