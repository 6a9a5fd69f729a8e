/*
 * Records a uiInteraction analytics event from the injected UI data, with the current scene as the
 * location.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using TabTale.SceneManager;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAUiInteractionCommand: DeltaDNABaseCommand
	{
		[Inject]
		public AnalyticsUIData analyticsUIData {get;set;}

		[Inject]
		public ISceneManager sceneManager { get; set;}

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set;}

		public DeltaDNAUiInteractionCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = new GameEvent("uiInteraction");

			eventBuilder.AddParam("UIName", analyticsUIData.UIName);
			eventBuilder.AddParam("UIAction", analyticsUIData.UIAction);
			eventBuilder.AddParam("UIType", analyticsUIData.UIType);
			// The location comes from the scene manager, not from the UI data.
			eventBuilder.AddParam("UILocation", sceneManager.CurrentScene);
		    // Completed tutorial steps are added only while a tutorial is active in the current
		    // scene, so otherwise the param is absent.
		    if (tutorialStateModel.IsTutorialActiveInCurrentScene)
		    {
                eventBuilder.AddParam("tutorialStepsCompleted", tutorialStateModel.CountCompletedSteps());		        
		    }
			RecordEvent(eventBuilder);
		}
	}
}
