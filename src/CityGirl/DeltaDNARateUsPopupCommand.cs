/*
 * Records a rateUsPopUp analytics event with the current scene and the reason, result and
 * don't-show-again choice from the injected RateUsPopupData.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using TabTale.SceneManager;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNARateUsPopupCommand: DeltaDNABaseCommand
	{
		[Inject]
		public RateUsPopupData rateUsData { get; set;}
		
		[Inject]
		public ISceneManager sceneManager { get; set;}

		public DeltaDNARateUsPopupCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = new GameEvent("rateUsPopUp");
			// The scene is read from the scene manager when the command runs, not taken from the
			// popup data.
			eventBuilder.AddParam("sceneLocation", sceneManager.CurrentScene);
			eventBuilder.AddParam("triggerReason", rateUsData.reason);
			eventBuilder.AddParam("rateUsResult", rateUsData.result);
			eventBuilder.AddParam("dontShowMeAgain", rateUsData.dontShowAgain);
			RecordEvent(eventBuilder);
		}
	}
}
