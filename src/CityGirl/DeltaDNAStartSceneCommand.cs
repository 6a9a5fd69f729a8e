/*
 * Records a sceneEntered analytics event from the scene manager's current and previous scenes. The
 * current scene is used as both name and id.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;

using TabTale;
using TabTale.SceneManager;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAStartSceneCommand: DeltaDNABaseCommand
	{
		[Inject]
		public string scene { get; set;}

		[Inject]
		public ISceneManager sceneManager { get; set;}

		public DeltaDNAStartSceneCommand()
		{
		}

		public override void Execute()
		{
			GameEvent eventBuilder = new GameEvent("sceneEntered");

            eventBuilder.AddParam("sceneName", sceneManager.CurrentScene);
            eventBuilder.AddParam("sceneID", sceneManager.CurrentScene);
            string previousScene = sceneManager.PreviousScene;
            // A null or empty previous scene is reported as Preloading.
            if (previousScene.IsNullOrEmpty())
                previousScene = "Preloading";
            eventBuilder.AddParam("sceneLocation", previousScene);
            RecordEvent(eventBuilder);
		}
	}
}
