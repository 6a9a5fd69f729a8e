/*
 * Opens the store panel as a modal and passes it the cost type from the injected OpenStoreData.
 * OpenStoreData also holds the item type, id and name given by the caller.
 */
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl {
	public class OpenStoreCommand : OpenDialogCommand {
		public OpenStoreCommand() {

		}

		[Inject]
		public OpenStoreData openStoreData { get; set; }

		public override void Execute() {
			modalityManager.Add(new AppModalHandle<string>("Store/StorePanel", openStoreData.costType), true);
		}
	}

	public class OpenStoreSignal : strange.extensions.signal.impl.Signal<OpenStoreData> {

	}

	public class OpenStoreData {
		public string costType;
		public string itemType;
        public string itemID;
        public string itemName;

        /// <summary>
        /// itemID and itemName default to empty strings when they are left out.
        /// </summary>
        public OpenStoreData(string costType, string itemType, string itemID = "", string itemName = "")
        {
			this.costType = costType;
			this.itemType = itemType;
            this.itemID = itemID;
            this.itemName = itemName;
		}
	}

}
