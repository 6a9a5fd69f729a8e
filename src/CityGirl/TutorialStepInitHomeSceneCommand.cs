/*
 * Runs the base tutorial step setup and then at once dispatches the init-step-ended signal.
 */
using strange.extensions.command.impl;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
	public class TutorialStepInitHomeSceneCommand : TutorialStepCommand
	{
		public TutorialStepInitHomeSceneCommand()
		{
		}

		public override void DoExecute()
		{
			base.DoExecute();

			initTutorialStepEndedSignal.Dispatch();
		}
	}
}
