/*
 * Finishes a tutorial step once the work scene view reports it has focused on the player after
 * PrepareWorkScene.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.CityGirl {
	public class TutorialScrollToStartCommand : TutorialStepCommand {
		#region Members
		WorkSceneView sceneView;
		#endregion
		public TutorialScrollToStartCommand () {

		}

		public override void DoExecute () {
			base.DoExecute ();

			sceneView = Object.FindObjectOfType<WorkSceneView>();
			// Subscribed before PrepareWorkScene so a focus event raised during that call is still
			// caught.
			sceneView.focusedOnPlayerEvent += HandlefocusedOnPlayerEvent;

			sceneView.PrepareWorkScene();
		}

		void HandlefocusedOnPlayerEvent ()
		{
			sceneView.focusedOnPlayerEvent -= HandlefocusedOnPlayerEvent;
			ExecuteFinalStep();
		}
		
	}
}
