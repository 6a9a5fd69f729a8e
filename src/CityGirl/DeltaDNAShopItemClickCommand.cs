/*
 * Records a uiInteraction analytics event for a shop item click, with the item id as the UI name.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using TabTale.SceneManager;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAShopItemClickCommand: DeltaDNABaseCommand
	{
		[Inject]
		public string itemId { get; set;}

		[Inject]
		public ISceneManager sceneManager { get; set; }

		public DeltaDNAShopItemClickCommand()
		{
		}

		public override void Execute()
		{
			GameEvent eventBuilder = new GameEvent("uiInteraction");

			eventBuilder.AddParam("UIName", itemId);
			eventBuilder.AddParam("UIAction", "Click");
			// The current scene fills both UIType and UILocation, and the action is always Click.
			eventBuilder.AddParam("UIType", sceneManager.CurrentScene);
			eventBuilder.AddParam("UILocation", sceneManager.CurrentScene);

			RecordEvent(eventBuilder);
		}
	}
}
