using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using TabTale.SceneManager;


#if true
using DeltaDNA;
#endif

namespace TabTale.CityGirl
{
	public class DeltaDNARvWatchCommand: DeltaDNABaseCommand
	{
		[Inject]
		public string rvType { get; set;}

		[Inject]
		public ISceneManager sceneManager { get; set;}

		public DeltaDNARvWatchCommand()
		{
		}

		public override void Execute ()
		{
#if true
			GameEvent eventBuilder = new GameEvent("rvWatch");
			eventBuilder.AddParam("rvType", rvType);
			eventBuilder.AddParam("sceneName", sceneManager.CurrentScene);
			RecordEvent(eventBuilder);
#endif
		}

	}
}
