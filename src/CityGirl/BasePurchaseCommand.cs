/*
 * Base command for purchase commands, with shared helpers to show a general dialog, play a
 * purchase sound and open the store. The OpenStore overloads all end in the one that dispatches
 * OpenStoreSignal with an OpenStoreData. The cost-based overloads first reduce a cost to its type
 * string.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
    public class BasePurchaseCommand : Command
    {
        [Inject]
        public IGeneralDialogService generalDialog { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public OpenStoreSignal openStoreSignal { get; set; }
      
        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public GlobalSounds globalSounds { get; set; }

        protected void ShowDialog(string title, string message, string imgPrefabPath = null)
        {
            var data = new GeneralDialogData();
            data.title = title;
            data.message = message;
            data.imagePrefabPath = imgPrefabPath;
            generalDialog.Show(data, true);
        }
      
        /// <summary>
        /// Diamond purchases get their own sound; every other purchase plays the general purchase
        /// sound.
        /// </summary>
        protected void PlayPurchaseSound(bool isDiamonds)
        {
            if(isDiamonds)
                sfxChannel.Play(globalSounds.purchaseDiamondsSound);
            else
                sfxChannel.Play(globalSounds.purchaseSound);
        }
      
        protected void OpenStore(string costType, string itemType, string itemID = "", string itemName = "")
        {
            OpenStore(new OpenStoreData(costType, itemType, itemID, itemName));
        }
      
        protected void OpenStore(OpenStoreData data)
        {
            openStoreSignal.Dispatch(data);
        }

        /// <summary>
        /// Only the first cost's type is used. An empty list throws ArgumentOutOfRangeException,
        /// and a null list throws NullReferenceException.
        /// </summary>
        protected void OpenStore(System.Collections.Generic.List<CostData> costs, string itemType, string itemID = "", string itemName = "")
        {
            OpenStore(costs[0], itemType, itemID, itemName);
        }

        /// <summary>
        /// Only the cost's type reaches the store data; any other fields of the cost are dropped.
        /// </summary>
        protected void OpenStore(CostData costs, string itemType, string itemID = "", string itemName = "")
        {
            OpenStore(costs.type, itemType, itemID, itemName);
        }
    }

}
