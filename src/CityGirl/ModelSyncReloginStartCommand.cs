/*
 * Starts a relogin. It resets session time and modals, returns the outfit to the current one, then
 * switches to LoadingScene, the same name as SceneUtils.ReLoadScene.
 */
using System;
using UnityEngine;
using TabTale;
using strange.extensions.command.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
    public class ModelSyncReloginStartCommand : Command
    {
        public const String LoadingSceneName = "LoadingScene";
        // Injects
        [Inject]	public ISceneManager                sceneManager                { get; set; }
		[Inject]	public IModalityManager				modalityManager				{ get; set; }
		[Inject]	public OutfitStateModel				outfitStateModel			{ get; set; }
		// Injects
		
		public override void Execute()
        {
			StartupTime.ResetSessionTime();

			modalityManager.Reset();
			outfitStateModel.BackToCurrent();
            sceneManager.SwitchScene(LoadingSceneName);
        }
    }
}
