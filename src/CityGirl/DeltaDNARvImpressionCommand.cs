using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using TabTale.SceneManager;


#if true
using DeltaDNA;
#endif

namespace TabTale.CityGirl
{
	public class DeltaDNARvImpressionCommand: DeltaDNABaseCommand
	{
		[Inject]
		public string rvType { get; set;}

		[Inject]
		public ISceneManager sceneManager { get; set;}

		public DeltaDNARvImpressionCommand()
		{
		}

		public override void Execute ()
		{
#if true
			GameEvent eventBuilder = new GameEvent("rvImpression");
			eventBuilder.AddParam("rvType", rvType);
			eventBuilder.AddParam("sceneName", sceneManager.CurrentScene);
            RecordEvent(eventBuilder);
#endif
		}

	}
}
