/*
 * Records a tutorial analytics event with the tutorial id and its completed and total step counts,
 * read from the injected progress data.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNATutorialCommand: DeltaDNABaseCommand
	{
		[Inject]
		public TutorialProgressData tutorialData {get;set;}

		public DeltaDNATutorialCommand()
		{}

		public override void Execute ()
		{
			GameEvent eventBuilder = new GameEvent("tutorial");
			eventBuilder.AddParam("tutorialID",tutorialData.id);
			eventBuilder.AddParam("tutorialStepsCompleted",tutorialData.currentSteps);
			eventBuilder.AddParam("tutorialStepsRequired",tutorialData.totalSteps);
			RecordEvent(eventBuilder);
		}
	}
}
