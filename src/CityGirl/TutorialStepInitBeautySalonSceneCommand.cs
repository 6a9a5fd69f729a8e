/*
 * Runs the base tutorial step setup, then at once dispatches the init-step-ended signal, with no
 * scene-specific preparation of its own.
 */
using strange.extensions.command.impl;
using UnityEngine;
using TabTale;
using TabTale.CityGirl;


namespace TabTale.CityGirl
{
	public class TutorialStepInitBeautySalonSceneCommand : TutorialStepCommand
	{
		public TutorialStepInitBeautySalonSceneCommand()
		{
		}

		public override void DoExecute()
		{
			base.DoExecute();

			initTutorialStepEndedSignal.Dispatch();
		}
	}

}
