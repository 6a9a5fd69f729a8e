/*
 * Detects a purchase made during a shop visit by comparing the inventory item count on entering
 * and on leaving a shop scene. PlayerPrefs holds that count between scene changes. When the count
 * differs on leaving, the command dispatches a rate-us satisfaction point and the PurchaseItem
 * mission trigger. Entering Home discards any pending check, and the whole command is skipped
 * during the first tutorial.
 */
using UnityEngine;
using strange.extensions.command.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
	public class CheckShopPurchaseCommand : Command
	{
		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
		
		[Inject]
		public SceneConfigModel sceneConfigModel { get; set; }
		
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }
		
		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		[Inject]
		public ServerTimeService serverTime { get; set; }

		[Inject]
		public RateUsSatisfactionPointSignal rateUsSignal { get; set; }

		[Inject]
		public TriggerMissionSignal triggerMissionSignal { get; set; }

		[Inject]
		public ISceneManager sceneManager { get; set; }

		[Inject]
		public string scene { get; set; }

		public override void Execute()
		{
			if(tutorialStateModel.IsFirstTutorialActive)
				return;

			Debug.Log ("CheckShopPurchaseCommand Execute");

			if(scene == "Home") {
				PlayerPrefs.DeleteKey("CheckPurchaseInShop");
				PlayerPrefs.DeleteKey("CheckPurchaseItemsBeforeShop");
				return;
			}

			SceneConfigData sceneConfig = sceneConfigModel.GetConfig (scene, false);
			// Scenes without config are ignored and leave any pending check untouched.
			if(sceneConfig == null)
				return;
			
			// The in-shop flag stops a move from one shop to another from resetting the baseline
			// count.
			if(sceneConfig.IsShop() && !PlayerPrefs.GetValue("CheckPurchaseInShop", false)) {
				PlayerPrefs.SetValue("CheckPurchaseInShop", true);
				PlayerPrefs.SetValue("CheckPurchaseItemsBeforeShop", inventoryStateModel.GetState().items.Count);
			}
			else if(!sceneConfig.IsShop() && PlayerPrefs.GetValue("CheckPurchaseInShop", false)) {
				int items = inventoryStateModel.GetState().items.Count;
				// Only the count is compared; for example, 12 items on entry and 13 on leaving
				// fires both signals.
				if(items != PlayerPrefs.GetValue("CheckPurchaseItemsBeforeShop", 0)) {
					PlayerPrefs.SetValue("CheckPurchaseInShop", false);
					rateUsSignal.Dispatch("Item Purchase in shop " + scene, true);
					triggerMissionSignal.Dispatch("PurchaseItem");
				}
				PlayerPrefs.SetValue("CheckPurchaseInShop", false);
			}
		}
	}
}
