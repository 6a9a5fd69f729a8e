/*
 * Records one "featureUnlocked" event per item newly unlocked at the player's level, in four
 * passes. Buildings and shops come from scene config, then makeup and outfit items from their own
 * configs. Each event carries only the feature's name and a fixed type string, so a level that
 * unlocks nothing records no events.
 */
using System.Collections.Generic;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNALevelUpFeaturesUnlockedCommand : DeltaDNABaseCommand
	{
		public DeltaDNALevelUpFeaturesUnlockedCommand() {}

		#region Strange Injections

		[Inject]
		public PlayerStateData playerData {get; set;}

		[Inject]
		public int energyRewarded {get; set;}

		[Inject]
		public SceneConfigModel sceneConfigModel {get; set;}

		[Inject]
		public MakeupItemConfigModel makeupItemConfigModel {get; set;}

		[Inject]
		public OutfitItemConfigModel outfitItemConfigModel {get; set;}


		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			// The boolean flags choose which scene items are returned; this combination is
			// reported as buildings, each named by its scene id.
			foreach (SceneConfigData buildingItem in sceneConfigModel.GetNewLevelUnlockedItems(playerData.level, false, true, false))
			{
				var eventBuilder = new GameEvent("featureUnlocked")
					.AddParam("featureName", buildingItem.id)
					.AddParam("featureType", "building");
				RecordEvent(eventBuilder);
			}

			// This flag combination is reported as shops, each named by its shopId rather than its
			// scene id.
			foreach (SceneConfigData shopItem in sceneConfigModel.GetNewLevelUnlockedItems(playerData.level, true, false, false))
			{
				var eventBuilder = new GameEvent("featureUnlocked")
					.AddParam("featureName", shopItem.shopId)
					.AddParam("featureType", "shop");
				RecordEvent(eventBuilder);
			}


			// Makeup and outfit unlocks need only the level, with no filtering flags.
			IEnumerable<MakeupItemConfigData> newMakeupItems = makeupItemConfigModel.GetNewLevelUnlockedItems(playerData.level);

			foreach (MakeupItemConfigData makeupItem in newMakeupItems)
			{
				var eventBuilder = new GameEvent("featureUnlocked")
					.AddParam("featureName", makeupItem.id)
						.AddParam("featureType", "makeup");
				RecordEvent(eventBuilder);
			}

			IEnumerable<OutfitItemConfigData> newOutfitItems = outfitItemConfigModel.GetNewLevelUnlockedItems(playerData.level);

			foreach (OutfitItemConfigData outfitItem in newOutfitItems)
			{
				var eventBuilder = new GameEvent("featureUnlocked")
					.AddParam("featureName", outfitItem.id)
						.AddParam("featureType", "outfit");
				RecordEvent(eventBuilder);
			}
		}
		#endregion
	}
}
