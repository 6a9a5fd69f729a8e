/*
 * Controls the inventory panel's two-level navigation. The top tab chooses clothing (index 0) or
 * accessory configs, which fill the category list, and the chosen category's id is passed to the
 * inventory identity component and broadcast through CategorySelectedSignal. Opening the panel
 * through the inner-popup signal resets it to the clothing tab and registers it for the back
 * button, and closing unregisters it. A back press is handled by clicking the close button when
 * that button is visible. CheckValidityAndClose blocks closing with a dialog while a party outfit
 * is awaited and the avatar isn't dressed for going out.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class InventoryPanelView : GameView, IBackButtonListener
    {
        public GoToggleViewList topTabs;
        public CustomizationCategoryListView categoriesList;
        private AvatarSystem.IInventoryIdentity _inventoryIdentity;
        public GameObject closePanelButton;
        public GameObject saveForPartyButton;
        public InventoryButtons bottomButtons;

        public void DisableCloseButton()
        {
        }

        #region Injection
        [Inject]
        public CategoryConfigModel categoryConfigModel { get; set; }

        [Inject]
        public CategorySelectedSignal categorySelectedSignal { get; set; }

        [Inject]
        public InnerPopupToggleSignal innerPopupToggleSignal { get; set; }

        [Inject]
        public IBackButtonService IBackButtonService { get; set; }

        [Inject]
        //this class is used by closet (classic-isOut) as well for selecting things for party.
        //not nice, - to required also to outfitStateModel here.
        public OutfitStateModel outfitStateModel { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public IGeneralDialogService generalDialog { get; set; }

        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public GlobalSounds globalSounds { get; set; }

        #endregion

        /// <summary>
        /// Looks up the identity component on this same GameObject; InitAllLists and
        /// OnCategorySelected depend on it having been found here.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            _inventoryIdentity = gameObject.GetComponentOrInterface<AvatarSystem.IInventoryIdentity>();
        }

        protected override void AddListeners()
        {
            topTabs.ToggleSelectedEvent += OnTopTabSelected;
            categoriesList.ToggleSelectedEvent += OnCategorySelected;
            // Every toggle after listeners are added triggers OnPanelOpen.
            innerPopupToggleSignal.AddListener(OnPanelOpen);
        }

        protected override void RemoveListeners()
        {
            topTabs.ToggleSelectedEvent -= OnTopTabSelected;
            categoriesList.ToggleSelectedEvent -= OnCategorySelected;
            innerPopupToggleSignal.RemoveListener(OnPanelOpen);
            //in case a back button listener is not unregistered due to an
            //external closing of the popup for example, unregister now
            IBackButtonService.RemoveListener(this);
        }

        /// <summary>
        /// Every open resets to the clothing tab and its first category, discarding the previous
        /// selection.
        /// </summary>
        private void OnPanelOpen(bool isOpen, Vector3 sheker)
        {
            if (isOpen)
            {
                SelectClothingTab();
            }

            if (isOpen)
            {
                IBackButtonService.AddListener(this);
            }
            else
            {
                IBackButtonService.RemoveListener(this);
            }
        }

        public void SelectClothingTab()
        {
            topTabs.SelectItemByIndex(0);
            InitAllLists();
        }

        public void SelectAccessoryTab()
        {
            topTabs.SelectItemByIndex(1);
            InitAllLists();
        }

        /// <summary>
        /// Top tab 0 loads clothing configs and any other index loads accessory configs. The list
        /// is refilled and index 0 selected, and the identity is then given that category's id, so
        /// the items shown always match the new tab's first category.
        /// </summary>
        private void InitAllLists()
        {
            if (categoriesList == null)
            {
                Logger.LogWarning("InventoryPanelView", "InitAllLists categoriesList is null");
                return;
            }

            //top tab
            int index = topTabs.SelectedIndex;
            var categoryConfigs
                = index == 0 ?
                    categoryConfigModel.GetOutfitClothingConfigs() :
                    categoryConfigModel.GetOutfitAccessoryConfigs();

            var items = categoryConfigs.ToList();

            categoriesList.SetItems(items);
            categoriesList.SelectItemByIndex(0);
            _inventoryIdentity.SetItemsList(categoriesList.SelectedItem.GetId());
        }

        /// <summary>
        /// Any change of top tab rebuilds the category list for the tab now selected.
        /// </summary>
        private void OnTopTabSelected(Component obj)
        {
            InitAllLists();
        }

        /// <summary>
        /// The category's items are loaded first, then the same id is broadcast.
        /// </summary>
        private void OnCategorySelected(CustomizationCategoryView view)
        {
            string id = view.GetId();
            _inventoryIdentity.SetItemsList(id);
            categorySelectedSignal.Dispatch(id);
        }

        /// <summary>
        /// Returns true only when a click was sent. The close button must be active in the
        /// hierarchy, and its Button is taken from the object itself or, failing that, from an
        /// immediate child that is also active.
        /// </summary>
        public bool HandleBackButtonPress()
        {
            if (closePanelButton != null && closePanelButton.activeInHierarchy)
            {
                Button buttonComponent = closePanelButton.GetComponent<Button>();
                if (buttonComponent == null)
                {
                    buttonComponent = closePanelButton.GetComponentInImmediateChildren<Button>();
                    if (buttonComponent == null)
                    {
                        return false;
                    }
                    else
                    {
                        if (buttonComponent.gameObject.activeInHierarchy == false)
                        {
                            return false;
                        }
                    }
                }

                buttonComponent.Click();

                return true;
            }

            return false;
        }


        /// <summary>
        /// The dressing check applies only while a party outfit is awaited. Failing it plays the
        /// locked sound and shows a one-button dialog instead of closing; otherwise the
        /// InnerPopUpOpenClose on this object closes the panel.
        /// </summary>
        public void CheckValidityAndClose()
        {
            if(partyCreateService.IsWaitingForOutfit)
            {
                if (!outfitStateModel.IsDressedForOutside(null, false))
                {
                    sfxChannel.Play(globalSounds.lockedSnd);
                    GeneralDialogData data = new GeneralDialogData();
                    data.title = textConfigModel.GetText("GoOutUndressedTitle");
                    data.message = textConfigModel.GetText("GoToPartyUndressedMessage", "You can't go to party like that!");
                    data.buttons.Add(new BasicDialogButtonData("OK"));

                    generalDialog.Show(data);
                    return;

                }
            }
            GetComponent<InnerPopUpOpenClose>().ClosePanel();

        }

        /// <summary>
        /// Read only by CheckValidityAndClose.
        /// </summary>
        [Inject]
        public PartyCreateService partyCreateService
        {
            get;
            set;
        }
    }
}
