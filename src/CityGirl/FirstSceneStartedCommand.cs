/*
 * Runs start-of-session setup when the first scene starts. It pre-pools the level-up modal and the
 * store panel, fires the SessionStart mission trigger, and loads static bundles. It also requests
 * dynamic background bundle loading and authenticates the social service unless the first tutorial
 * is running. It finishes by saving the current scene through the concrete scene manager.
 */
using TabTale;
using UnityEngine;
using TabTale.SceneManager;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class FirstSceneStartedCommand : Command
	{
		// Injects

		// General
		[Inject] 	public ISocialNetworkService			socialNetworkService		{ get; set; }
		[Inject]	public SocialStateModel						socialStateModel				{ get; set; }
		[Inject]	public IGameApplication						gameApplication					{ get; set; }
		[Inject]	public TriggerMissionSignal					triggerMissionSignal			{ get; set; }
		[Inject]	public ObjectPool            				objectPool						{ get; set; }
		[Inject]	public ISceneManager						sceneManager					{ get; set; }
		[Inject]	public BundleFetcher						bundleFetcher					{ get; set; }
		[Inject]	public TutorialStateModel					tutorialStateModel				{ get; set; }
		[Inject]	public DailyBonusStateModel					dailyBonusStateModel			{ get; set; }
 
		[Inject]	public AuthenticateSocialServiceSignal		authenticateSocialServiceSignal	{ get; set; }
		[Inject]	public HandleDynamicBgBundlesLoadSignal 	handleDynamicBgBundlesLoadSignal {get; set;}
		// Injects

		public override void Execute()
		{
			DebugLoadingView.SetText("FirstSceneStarted: " + SceneController.Current.SceneName);
			objectPool.AddToPool("LevelUp/LevelUpModal", 1);
			objectPool.AddToPool("Store/StorePanel", 1);

			triggerMissionSignal.Dispatch("SessionStart");

			HandleBgBundlesLoad();

			// Social authentication waits until the first tutorial is over.
			if(!tutorialStateModel.IsFirstTutorialActive) {
				authenticateSocialServiceSignal.Dispatch();
			}

			// This cast requires the injected manager to be the concrete SceneManager class;
			// otherwise it throws InvalidCastException.
			var scene = (TabTale.SceneManager.SceneManager)sceneManager;
			scene.SaveCurrentScene();
		}

		private void HandleBgBundlesLoad(){
			bundleFetcher.HandleStaticBundles ();
			handleDynamicBgBundlesLoadSignal.Dispatch ();
		}
	}
}
