/*
 * Drives the party setup checklist: it marks which setup step is active, records each step's
 * chosen option and cost, keeps running cash and diamond totals, and enables the start button once
 * setup is complete and affordable. A start-party-setup signal resets the service and the visuals
 * and then shows the checklist. Step-started and step-ended signals update highlights, checkboxes
 * and prices, and the ended handler writes theme, catering and dress code into the service's
 * PartyData. Clicking create charges the totals, grants the configured party creation rewards,
 * signals the end of setup and hides the checklist.
 */
using strange.extensions.command.impl;
using System;
using TabTale.Monetization;
using strange.extensions.injector.api;
using strange.extensions.command.api;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using TabTale;
using strange.extensions.signal.impl;
using UnityEngine;
using Object = System.Object;
using System.Collections.Generic;

//// Generator '_File_Header.cs'
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;

//// Generator '_File_Footer.cs'

//// Template '_UXML_UserScript.cs'
namespace TabTale.CityGirl
{
    public class PartyStepChecklistView : GameView
    {
        /*Package import:    'TabTale', */
        /*Import:            'TabTale.DataProviders', */
        /*Import:            'System', */
        /*Import:            'TabTale.Monetization', */
        /*Import:            'UnityEngine', */
        /*Import:            'System.Collections', */
        /*Namespace:         'TabTale.CityGirl', */
        
        

        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public GlobalSounds globalSounds { get; set; }

        [Inject]
        public StartPartySetupSignal startPartySetupSignal { get; set; }
        [Inject]
        public EndPartySetupSignal endPartySetupSignal { get; set; }
        [Inject]
        public PartySetupStepStartedSignal partySetupStepStartedSignal { get; set; }
        [Inject]
        public PartySetupStepEndedSignal partySetupStepEndedSignal { get; set; }
        [Inject]
        public PartyCreatedSignal partyCreatePhaseSignal { get; set; }

        [Inject]
        public PartyCreateService partyCreateService { get; set; }
        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

        [Inject]
        public PopPickupRewardsSignal popPickupRewardsSignal { get; set; }

        [Inject]
        public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        // ReSharper disable once InconsistentNaming
        public Toggle uiThemeSuccessCheckBox;
        public Transform uiThemeHighlight;
        public Transform uiThemePricePanel;
        public UnityEngine.UI.Image uiThemePriceIcon;
        public UIAnimtedInt uiThemePrice;
        // ReSharper disable once InconsistentNaming
        public Toggle uiCateringSuccessCheckBox;
        public Transform uiCateringHighlight;
        public Transform uiCateringPricePanel;
        public UnityEngine.UI.Image uiCateringPriceIcon;
        public UIAnimtedInt uiCateringPrice;
        // ReSharper disable once InconsistentNaming
        public Toggle uiDressCodeSuccessCheckBox;
        public Transform uiDressCodeHighlight;
        public Transform uiDressCodePricePanel;
        public UnityEngine.UI.Image uiDressCodePriceIcon;
        public UIAnimtedInt uiDressCodePrice;
        // ReSharper disable once InconsistentNaming
        public Toggle uiGuestsSuccessCheckBox;
        public Transform uiGuestsHighlight;
        public UIAnimtedInt uiCashTotalPrice;
        public UIAnimtedInt uiDiamondsTotalPrice;
        // ReSharper disable once InconsistentNaming
        public Transform startPartyBtn;

        public RewardBoxesListView rewardBoxesListView;

        /// <summary>
        /// Filled by ResetPartyCreation, which both Start and InitPartyCreation call;
        /// OnCreatePartyClicked grants this same list.
        /// </summary>
        private List<RewardItemData> _partyCreateRewards;

        /// <summary>
        /// Unity triggers stay set until they are consumed, so the opposite trigger is reset before
        /// the new one is set; this keeps a stale Normal trigger from re-enabling the button.
        /// </summary>
        private void OnEnable()
        {
            startPartyBtn.GetComponent<Animator>().ResetTrigger("Normal");
            startPartyBtn.GetComponent<Animator>().SetTrigger("Disabled");
        }

        protected override void Start()
        {
            base.Start();
            ResetPartyCreation();
        }


        protected override void AddListeners()
        {
            startPartySetupSignal.AddListener(InitPartyCreation);
            partySetupStepStartedSignal.AddListener(HandleStepSetupStarted);
            partySetupStepEndedSignal.AddListener(HandleStepSetupEnded);
        }

        protected override void RemoveListeners()
        {
            startPartySetupSignal.RemoveListener(InitPartyCreation);
            partySetupStepStartedSignal.RemoveListener(HandleStepSetupStarted);
            partySetupStepEndedSignal.RemoveListener(HandleStepSetupEnded);
        }

        /// <summary>
        /// fromExtra is written to didPayForExtraEvent only after StartPlanning, and
        /// OnCreatePartyClicked later calls RemoveExtraEventRefund on the same service.
        /// </summary>
        private void InitPartyCreation(bool fromExtra)
        {
            partyCreateService.ResetParty();
            ResetPartyCreation();
            ShowChecklist();
            partyCreateService.StartPlanning();
            partyCreateService.didPayForExtraEvent = fromExtra;
        }

        public void ResetPartyCreation()
        {
            // reset all visuals.
            startPartyBtn.GetComponent<Animator>().ResetTrigger("Normal");
            startPartyBtn.GetComponent<Animator>().SetTrigger("Disabled");


            uiThemeSuccessCheckBox.isOn = false;
            uiThemeHighlight.gameObject.SetActive(false);
            uiThemePrice.Value= 0;
            uiThemePricePanel.gameObject.SetActive(false);

            uiCateringSuccessCheckBox.isOn = false;
            uiCateringHighlight.gameObject.SetActive(false);
            uiCateringPrice.Value= 0;
            uiCateringPricePanel.gameObject.SetActive(false);

            uiDressCodeSuccessCheckBox.isOn = false;
            uiDressCodeHighlight.gameObject.SetActive(false);
            uiDressCodePrice.Value = 0;
            uiDressCodePricePanel.gameObject.SetActive(false);

            uiGuestsSuccessCheckBox.isOn = false;
            uiGuestsHighlight.gameObject.SetActive(false);
            uiCashTotalPrice.Value= 0;
            uiDiamondsTotalPrice.Value = 0;
            
            // The reward list comes from the reward id stored under the "PartyCreateReward"
            // general parameter, with an empty string as the default; the same list feeds both the
            // reward boxes and the grant in OnCreatePartyClicked.
            _partyCreateRewards = rewardConfigModel.GetReward(generalParameterConfigModel.GetString("PartyCreateReward", string.Empty)).ToList();
            rewardBoxesListView.SetItems(_partyCreateRewards);

        }

        /// <summary>
        /// Exactly one highlight is turned on, the one matching stepType; a step type with no
        /// highlight turns all four off.
        /// </summary>
        private void HandleStepSetupStarted(PartyStepType stepType)
        {
            uiThemeHighlight.gameObject.SetActive(stepType == PartyStepType.Theme);
            uiCateringHighlight.gameObject.SetActive(stepType == PartyStepType.Catering);
            uiDressCodeHighlight.gameObject.SetActive(stepType == PartyStepType.DressCode);
            uiGuestsHighlight.gameObject.SetActive(stepType == PartyStepType.Guests);
        }

        private void HandleStepSetupEnded(PartyStepType stepType, string selectedOptionId, CostData costForStep)
        {
            // All highlights are cleared first, so even a skipped step with an empty option id
            // leaves none lit.
            uiThemeHighlight.gameObject.SetActive(false);
            uiCateringHighlight.gameObject.SetActive(false);
            uiDressCodeHighlight.gameObject.SetActive(false);
            uiGuestsHighlight.gameObject.SetActive(false);
            
            
            // An empty selection returns here, leaving that step's checkbox, price and PartyData
            // field as they were. Past this guard the option id is non-empty, so each case turns
            // its checkbox on, shows its price panel and sets its price to costForStep.value.
            if (selectedOptionId.IsNullOrEmpty())
            {
                return;
            }

            switch (stepType)
            {
                case PartyStepType.DressCode:
                    uiDressCodeSuccessCheckBox.isOn = !string.IsNullOrEmpty(selectedOptionId);
                    uiDressCodePricePanel.gameObject.SetActive(!string.IsNullOrEmpty(selectedOptionId));
                    uiDressCodePriceIcon.sprite = GetIcon(costForStep);
                    uiDressCodePrice.Value= string.IsNullOrEmpty(selectedOptionId) ? 0 : costForStep.value;
                    partyCreateService.PartyData.dressCode = selectedOptionId;
                    break;
                case PartyStepType.Catering:
                    uiCateringSuccessCheckBox.isOn = !string.IsNullOrEmpty(selectedOptionId);
                    uiCateringPricePanel.gameObject.SetActive(!string.IsNullOrEmpty(selectedOptionId));
                    uiCateringPriceIcon.sprite = GetIcon(costForStep);
                    uiCateringPrice.Value= string.IsNullOrEmpty(selectedOptionId) ? 0 : costForStep.value;
                    partyCreateService.PartyData.catering = selectedOptionId;
                    break;
                case PartyStepType.Theme:
                    uiThemeSuccessCheckBox.isOn = !string.IsNullOrEmpty(selectedOptionId);
                    uiThemePricePanel.gameObject.SetActive(!string.IsNullOrEmpty(selectedOptionId));
                    uiThemePriceIcon.sprite = GetIcon(costForStep);
                    uiThemePrice.Value= string.IsNullOrEmpty(selectedOptionId) ? 0 : costForStep.value;
                    partyCreateService.PartyData.theme = selectedOptionId;
                    break;
                // The guests step only ticks its checkbox; it has no price panel and writes
                // nothing to PartyData here.
                case PartyStepType.Guests:
                    uiGuestsSuccessCheckBox.isOn = !string.IsNullOrEmpty(selectedOptionId);
                    break;

            }

            // Both totals come from the service's party costs, taking the first entry of type
            // "Cash" and the first of type "Diamonds"; the list is fetched again for each total.
            uiCashTotalPrice.Value= partyCreateService.GetPartyTotalCosts().FirstOrDefault(x => x.type == "Cash").value;
            uiDiamondsTotalPrice.Value = partyCreateService.GetPartyTotalCosts().FirstOrDefault(x => x.type == "Diamonds").value;

            // This only ever enables the button; nothing here sets it back to Disabled, which
            // happens in ResetPartyCreation and OnEnable.
            if (partyCreateService.IsSetupComplete() && currencyStateModel.CanPlayerAffordCosts(partyCreateService.GetPartyTotalCosts()))
            {
                startPartyBtn.GetComponent<Animator>().ResetTrigger("Disabled");
                startPartyBtn.GetComponent<Animator>().SetTrigger("Normal");
            }
        }

        /// <summary>
        /// A cost with a null or empty type is treated as cash by writing "Cash" into its type
        /// before the icon path is built. The sprite is loaded through the application asset
        /// manager, and a missing resource is logged and returns null.
        /// </summary>
        private Sprite GetIcon(CostData cost)
        {
            //default value
            if (cost.type.IsNullOrEmpty())
                cost.type = "Cash";
            
            var sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(cost.GetIconPath());
            if (sprite == null)
            {
                Debug.LogError("PartyStepChecklistView, sprite for icon is null at: " + cost.GetIconPath());
                return null;
            }
            return sprite;
        }

        /// <summary>
        /// Both guards repeat the test that enables the button, so a click while setup is
        /// incomplete or unaffordable only plays the locked sound.
        /// </summary>
        public void OnCreatePartyClicked()
        {
            if (!partyCreateService.IsSetupComplete())
            {
                sfxChannel.Play(globalSounds.lockedSnd);
                return;
            }

            if (!currencyStateModel.CanPlayerAffordCosts(partyCreateService.GetPartyTotalCosts()))
            {
                sfxChannel.Play(globalSounds.lockedSnd);
                return;
            }

            sfxChannel.Play(globalSounds.purchaseSound);

            // Setup is completed before the totals are charged, and the costs charged are the same
            // list that CanPlayerAffordCosts checked just above.
            partyCreateService.CompletePartySetting();
            currencyStateModel.DecreaseCosts(partyCreateService.GetPartyTotalCosts());

            var canvas = GetComponentInParent<Canvas>();
            // Rewards are added to the pending rewards model, and the pickup popup starts at the
            // reward boxes' position on the parent canvas.
            pendingRewardsStateModel.AddRewards(_partyCreateRewards);
            popPickupRewardsSignal.Dispatch(new PickupRewardData(_partyCreateRewards, rewardBoxesListView.transform.position, true, canvas));

            endPartySetupSignal.Dispatch();
            partyCreateService.RemoveExtraEventRefund();

            HideChecklist();
        }

        /// <summary>
        /// Show and hide toggle alpha, interactability and raycast blocking together, so a hidden
        /// checklist neither appears nor catches clicks.
        /// </summary>
        public void ShowChecklist()
        {
            var cg = GetComponent<CanvasGroup>();
            cg.alpha = 1;
            cg.interactable = true;
            cg.blocksRaycasts = true;
        }

        public void HideChecklist()
        {
            var cg = GetComponent<CanvasGroup>();
            cg.alpha = 0;
            cg.interactable = false;
            cg.blocksRaycasts = false;
        }
    }
}
