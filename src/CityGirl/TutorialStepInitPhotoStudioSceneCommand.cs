/*
 * Runs the base tutorial step setup, calls PrepareWorkScene on the WorkSceneView found in the
 * scene, and then dispatches the init-step-ended signal.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;
using TabTale;
using TabTale.CityGirl;


namespace TabTale.CityGirl
{
	public class TutorialStepInitPhotoStudioSceneCommand : TutorialStepCommand
	{
		public TutorialStepInitPhotoStudioSceneCommand()
		{
		}

		public override void DoExecute()
		{
			base.DoExecute();

			// Requires an active WorkSceneView in the scene, since the next line uses the result
			// directly.
			WorkSceneView workSceneView = UnityEngine.Object.FindObjectOfType<WorkSceneView>();
			workSceneView.PrepareWorkScene();

			initTutorialStepEndedSignal.Dispatch();
		}
	}

}
