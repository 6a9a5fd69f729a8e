/*
 * Records a "shopEntered" event describing which store was opened, the item that led there and the
 * current scene.
 */
using DeltaDNA;
using TabTale;

namespace TabTale.CityGirl
{
	internal class DeltaDNAOpenStoreCommand : DeltaDNABaseCommand
	{
		public DeltaDNAOpenStoreCommand() {}

		#region Strange Injections

		[Inject]
		public OpenStoreData openStoreData { get; set; }

		[Inject]
		public TabTale.SceneManager.ISceneManager sceneManager {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			// The cost type fills shopType, shopName and shopID alike, so those three fields
			// always carry the same value.
			var eventBuilder = new GameEvent("shopEntered")
				.AddParam("shopType", openStoreData.costType)
					.AddParam("shopName", openStoreData.costType)
					.AddParam("shopID", openStoreData.costType)
					.AddParam("itemID", openStoreData.itemID)
					.AddParam("shopSourceItem", openStoreData.itemName)
					.AddParam("shopSourceType", openStoreData.itemType)
					.AddParam("sceneLocation", sceneManager.CurrentScene)
					;

			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
