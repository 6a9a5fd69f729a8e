/*
 * After a scene change, tells the mission model to leave the task of the scene just exited. This
 * is skipped when the scene did not change or when the new scene is the reload scene.
 */
using UnityEngine;
using TabTale;
using TabTale.SceneManager;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class ExitSceneCommand : Command
	{
		[Inject]		public ISceneManager 					sceneManager 					{ get; set; }
		[Inject]		public MissionStateModel 			missionStateModel 			{ get; set; }

		public override void Execute()
		{
			if(sceneManager.CurrentScene != sceneManager.PreviousScene && sceneManager.CurrentScene != SceneUtils.ReLoadScene)
				missionStateModel.LeaveTaskOfScene(sceneManager.PreviousScene);
		}
	}
}
