/*
 * Runs the daily gift modal, where the player opens up to eight boxes and each opened reward goes
 * into pending rewards. Start reads the stored day index, draws the progress bar, and lays out
 * either the eight level-based random rewards or the day's special items. Each pick records a
 * RewardItemData under its button index, locks the other boxes, and offers a paid extra pick or
 * Done. Done reveals the unopened boxes as greyed fakes. On the fifth day (index 4), a pick opens
 * every box instead. The opened rewards fly out as pickups when the modal finishes closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TabTale.CityGirl
{
    public class DailyGiftView : BaseModalView
    {
        public const string PATH = "DailyGift/DailyGift_Panel";
        
        [Inject]
        public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        [Inject]
        public PopPickupRewardsSignal popPickupRewardsSignal { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public DailyBonusStateModel dailyBonusStateModel { get; set; }

        [Inject]
        public DailyBonusConfigModel dailyBonusConfigModel { get; set; }

        [Inject]
        public DailyGiftPoolConfigModel dailyGiftPoolConfigModel { get; set; }

        [Inject]
        public OutfitItemConfigModel outfitItemConfigModel { get; set; }

        [Inject]
        public OpenStoreSignal openStoreSignal { get; set; }

        [Inject]
        public OpenDailyGiftBoxSignal openDailyGiftBoxSignal { get; set; }

        [Inject]
        public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }

        [Inject]
        public TutorialStateModel tutorialModel { get; set; }

        [Inject]
        public SfxChannel sfxChannel { get; set; }



        public Sprite cashIcon;
        public Sprite diamond;
        public Sprite energy;
        public Sprite xp;
        public Sprite followers;
        public Button closeButton;
        public Animator[] dayProgressAnimators;
        public Text boxContentHelpText;
        public GiftButton[] giftButtons;
        public CollectButtons collectButtons;

        public AudioClip openSound;
        public AudioClip fakeOpenSound;
        
        /// <summary>
        /// Maps button index to the reward it revealed. Count is the number of boxes opened so far,
        /// which picks the next special item and the next extra-pick price. Dictionary.Add throws
        /// if a key is added twice.
        /// </summary>
        private Dictionary<int, RewardItemData> _buttonRewardsOpened = new Dictionary<int, RewardItemData>();

        /// <summary>
        /// Level-based random rewards, indexed by button, so button i always shows item i. Set only
        /// on days without special items.
        /// </summary>
        private List<DailyGiftPoolConfigData> _dailyItems;
        /// <summary>
        /// The special items for the total day count. When non-empty, they are handed out in the
        /// order boxes are opened, whichever button is pressed.
        /// </summary>
        private List<DailyGiftPoolConfigData> _daySpecialItems;
        /// <summary>
        /// Makes the day's progress step advance only on the first open of this session.
        /// </summary>
        private bool _dailyPrizeOpened;
        /// <summary>
        /// Once set, the delayed animation callbacks no longer bring back the Open Another and Done
        /// buttons.
        /// </summary>
        private bool _doneClicked;
        private bool _collectAllStarted;
        private int _dayIndex;
        /// <summary>
        /// Pending id of the diamond reward that holds a paid extra pick until it is used; -1 means
        /// no paid pick is waiting.
        /// </summary>
        private int _unusedOpenAnotherPendingId = -1;
        /// <summary>
        /// Diamond cost of the waiting paid pick, refunded at close if no box was opened with it.
        /// </summary>
        private CostData _unusedOpenAnotherValue;

        private void PlayOpenSound()
        {
            sfxChannel.Play(openSound);
        }
        
        private void PlayFakeSound()
        {
            sfxChannel.Play(fakeOpenSound);
        }

        /// <summary>
        /// Gives each button its array position as index, because the rest of the class matches
        /// buttons to rewards and dictionary keys by that value.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            for (int i = 0; i < giftButtons.Count(); i++)
            {
                giftButtons[i].index = i;
            }

            // If IsNextDay returns false, the stored index is reset before it is read. _dayIndex
            // keeps the value read here even after IncrementDayIndex changes the model.
            if (!dailyBonusStateModel.IsNextDay())
            {
                dailyBonusStateModel.ResetDayIndex();
            }
            _dayIndex = dailyBonusStateModel.GetDayIndex();
            LoadDailyBonus();

            if (tutorialModel.IsDailyGiftTutorialActive)
            {
                closeButton.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// During the daily gift tutorial the close button is hidden, so this returns false and the
        /// back button does nothing.
        /// </summary>
        protected override bool HasCloseButton()
        {
            return closeButton.gameObject.activeInHierarchy;
        }

        public void LoadDailyBonus()
        {
            SetDayProgressBar();
            LoadBoxContent();
        }

        /// <summary>
        /// Turns on the marker for every day up to and including _dayIndex, and plays DayOn for the
        /// days before it. The current day plays DayOn only once the model has moved past it.
        /// Example: with _dayIndex 2, after the first open the model reads 3, so returning to the
        /// foreground lights day 2.
        /// </summary>
        private void SetDayProgressBar()
        {
            for (int i = 0; i < _dayIndex; i++)
            {
                dayProgressAnimators[i].transform.gameObject.SetActive(true);
                dayProgressAnimators[i].SetTrigger("DayOn");
            }

            dayProgressAnimators[_dayIndex].transform.gameObject.SetActive(true);
            if (_dayIndex < dailyBonusStateModel.GetDayIndex())
            {
                dayProgressAnimators[_dayIndex].SetTrigger("DayOn");
            }

            if (_dayIndex == 4) //last button
            {
                collectButtons.CollectAllButtonTransform.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The help text depends on whether today is the final day. On a special day no graphics
        /// are loaded here, because each button gets its graphic when it is opened.
        /// </summary>
        private void LoadBoxContent()
        {
            if (_dayIndex != 4) {
                boxContentHelpText.text = dailyBonusConfigModel.GetPickFirstBoxHelpText();
            } else {
                boxContentHelpText.text = dailyBonusConfigModel.GetRewardDayBoxHelpText();
            }

            _daySpecialItems = dailyGiftPoolConfigModel.GetSpecialItemsForDay(dailyBonusStateModel.GetTotalDayIndex());
            if (_daySpecialItems.Count == 0)
            {
                _dailyItems = dailyGiftPoolConfigModel.GetRandomRewardsForADay(playerStateModel.GetState().level);
                // Lays out exactly eight buttons from _dailyItems, so that list needs at least
                // eight entries.
                for (int i = 0; i < 8; i++)
                {
                    LoadButtonGraphics(i, _dailyItems, i);
                    if (i < 4)
                    {
                        // Later siblings are drawn over earlier ones in a UI hierarchy, so moving
                        // buttons 0 to 3 to the end draws them on top.
                        giftButtons[i].transform.SetAsLastSibling();
                    }//last row in front
                }
            }
        }

        /// <summary>
        /// Sets button btnIndex from itemsList[itemIndex]. Currency types swap in the matching
        /// sprite. DressItem hides the icon and shows the outfit thumbnail instead. A type that
        /// matches no case leaves the sprite unchanged.
        /// </summary>
        private void LoadButtonGraphics(int btnIndex, List<DailyGiftPoolConfigData> itemsList, int itemIndex)
        {
            
            switch (itemsList[itemIndex].type) {
                case "Cash":
                    giftButtons[btnIndex].PrizeIconImage.sprite = cashIcon;
                    break;
                case "Diamonds":
                    giftButtons[btnIndex].PrizeIconImage.sprite = diamond;
                    break;
                case "Energy":
                    giftButtons[btnIndex].PrizeIconImage.sprite = energy;
                    break;
                case "XP":
                    giftButtons[btnIndex].PrizeIconImage.sprite = xp;
                    break;
                case "Followers":
                    giftButtons[btnIndex].PrizeIconImage.sprite = followers;
                    break;
                case "DressItem":
                    giftButtons[btnIndex].PrizeIconTransform.gameObject.SetActive(false);
                    giftButtons[btnIndex].DressImageTransform.gameObject.SetActive(true);
                    OutfitItemConfigData itemConfig = outfitItemConfigModel.GetConfigById(itemsList[itemIndex].itemId);
                    GameObject itemGraphics = GameApplication.Instance.AssetManager.GetResource<GameObject>(itemConfig.itemProperty.GetAssetThumb());
                    SetButtonItem(itemGraphics, giftButtons[btnIndex]);
                    break;
            }

            // Non-dress rewards show their amount with a plus sign, for example "+50".
            if (itemsList[itemIndex].type != "DressItem")
            {
                giftButtons[btnIndex].PrizeIconText.text = "+" + itemsList[itemIndex].value;
            }
        }

        /// <summary>
        /// Instantiates the thumbnail prefab under the button's dress area, keeping local layout
        /// (SetParent with false). It is then moved 10 units up and sized to 180 by 180. Fake items
        /// are tinted grey so they read as not won.
        /// </summary>
        private void SetButtonItem(GameObject prefab, GiftButton giftButton, bool isFake = false)
        {
            GameObject itemGo = Instantiate(prefab);
            itemGo.transform.SetParent(giftButton.DressImageTransform, false);
            if (isFake)
            {
                itemGo.GetComponent<Image>().color = Color.gray;
            }
            RectTransform rTransform = itemGo.gameObject.GetComponent<RectTransform>();
            rTransform.anchoredPosition = new Vector2(0, 10);
            rTransform.SetSize(new Vector2(180, 180));
        }

        /// <summary>
        /// On days 0 to 3 a click opens just that box. After the open, the other boxes are locked
        /// and the Open Another button stays hidden until the open animation finishes. On day 4
        /// every box opens at once.
        /// </summary>
        public void OnGiftButtonClick(int id)
        {
            if (_dayIndex < 4) {
                boxContentHelpText.text = dailyBonusConfigModel.GetPickAnotherBoxHelpText();
            }

            if (_dayIndex < 4)
            {
                ShowRewardAndAddToPending(id);
                DisableNotOpenedGiftButtons();
                UpdateAndShowOpenAnotherAndDoneButtons(false);
            }
            else
            {
                OnCollectAllClicked();
            }

            // This runs after ShowRewardAndAddToPending so that the open signal still reports the
            // paid cost. The held diamond entry is then handed to RetrieveReward and the fields
            // are cleared, so closing the modal does not refund this pick.
            if (_unusedOpenAnotherPendingId != -1)
            {
                pendingRewardsStateModel.RetrieveReward(_unusedOpenAnotherPendingId);
                _unusedOpenAnotherPendingId = -1;
                _unusedOpenAnotherValue = null;
            }
        }

        /// <summary>
        /// Records the reward for one box and adds it to pending rewards. Set autoShowButtons to
        /// false to stop the Open Another and Done buttons from appearing after the animation, as
        /// collect-all does.
        /// </summary>
        private void ShowRewardAndAddToPending(int id, bool autoShowButtons = true)
        {
            if (!_dailyPrizeOpened)
            {
                dayProgressAnimators[_dayIndex].SetTrigger("success");
                dailyBonusStateModel.IncrementDayIndex();
                _dailyPrizeOpened = true;
            }
            
            // On special days the Nth open shows special item N on whichever button was pressed.
            // Example: opening button 5 first shows _daySpecialItems[0].
            if(_daySpecialItems.Count != 0)
                LoadButtonGraphics(id, _daySpecialItems, _buttonRewardsOpened.Count);

            PlayOpenGiftButtonAnimations(id, autoShowButtons);


            
            var rewardData = new RewardItemData();
            // The count is read before the Add below, so it is the zero-based position of this
            // open.
            string type = _daySpecialItems.Count != 0 ? _daySpecialItems[_buttonRewardsOpened.Count].type : _dailyItems[id].type;
            
            switch (type) {
                case "Cash":
                    rewardData.type = "Cash";
                    break;
                case "Diamonds":
                    rewardData.type = "Diamonds";
                    break;
                case "Energy":
                    rewardData.type = "Energy";
                    // Only energy rewards carry the extra info string "True".
                    rewardData.extraInfo = true.ToString();
                    break;
                case "XP":
                    rewardData.type = "XP";
                    break;
                case "Followers":
                    rewardData.type = "Followers";
                    break;
                case "DressItem":
                    rewardData.type = "DressItem";
                    break;
            }

            if (type == "DressItem")
            {
                rewardData.extraInfo = _daySpecialItems.Count != 0? _daySpecialItems[_buttonRewardsOpened.Count].itemId : _dailyItems[id].itemId;
            }
            else
            {
                // Non-dress values are stored as text in config and parsed here. Int32.Parse
                // throws if the text is not an integer.
                rewardData.value = _daySpecialItems.Count != 0 ? Int32.Parse(_daySpecialItems[_buttonRewardsOpened.Count].value) : Int32.Parse(_dailyItems[id].value);
            }
            
            _buttonRewardsOpened.Add(id, rewardData);
            pendingRewardsStateModel.AddRewards(new List<RewardItemData>(){rewardData});
            PlayOpenSound();
            dailyBonusStateModel.SetLastGiftCollectDate();
            // The signal gets a 1-based day and box number, the count including this open, a copy
            // of the reward, and a copy of any paid extra-pick cost.
            openDailyGiftBoxSignal.Dispatch(new OpenDailyGiftBoxData(_dayIndex + 1, id + 1, _buttonRewardsOpened.Count,
                _buttonRewardsOpened[id].Clone(),
                _unusedOpenAnotherValue == null ? null : _unusedOpenAnotherValue.Clone()));
        }

        /// <summary>
        /// Shows the opened state and stops further presses. A real open plays BtnPress, and a fake
        /// open triggers NoPrize. After one second the button's animator object is hidden, and for
        /// a real open the choice buttons come back. The null checks cover the view being destroyed
        /// within that second.
        /// </summary>
        private void PlayOpenGiftButtonAnimations(int id, bool autoShowButtons, bool isFake = false)
        {
            giftButtons[id].BtnOnTransform.gameObject.SetActive(true);
            giftButtons[id].ButtonAnimator.gameObject.GetComponent<Button>().interactable = false;

            if (isFake) {
                giftButtons[id].ButtonAnimator.SetTrigger("NoPrize");
            }
            else {
                giftButtons[id].ButtonAnimator.Play("BtnPress");
            }
            LeanTween.delayedCall(1, (() =>
            {
                if (giftButtons[id] != null && giftButtons[id].ButtonAnimator != null)
                {
                    giftButtons[id].ButtonAnimator.gameObject.SetActive(false);
                    if (autoShowButtons && !isFake && !_doneClicked)
                    {
                        UpdateAndShowOpenAnotherAndDoneButtons(true);
                    }
                }
            }));
        }

        /// <summary>
        /// A null argument leaves the Open Another button's visibility as it was. True or false
        /// sets it.
        /// </summary>
        private void UpdateAndShowOpenAnotherAndDoneButtons(bool? openAnotherState)
        {   
            collectButtons.gameObject.SetActive(true);
            collectButtons.CollectAllButtonTransform.gameObject.SetActive(false);
            collectButtons.CollectButtonTransform.gameObject.SetActive(false);
            collectButtons.PickMoreOrDoneButtonsTransform.gameObject.SetActive(true);
            if (openAnotherState != null)
            {
                collectButtons.OpenAnotherButtonTransform.gameObject.SetActive((bool) openAnotherState);
            }

            
            // Up to seven opened, the price of the next extra pick is shown, for example
            // GetAnotherGiftPriceForIndex(3) after three opens. Once all eight are open, Done is
            // triggered automatically.
            if (_buttonRewardsOpened.Count <= 7) //don't have the gift "openAnother" - it means show I'm done instead
            {
                collectButtons.OpenAnotherValueText.text = dailyBonusConfigModel.GetAnotherGiftPriceForIndex(_buttonRewardsOpened.Count).ToString();
            }
            else
            {
                OnImDoneButtonClicked();
            }
        }

        /// <summary>
        /// Locks every box not yet opened. OnOpenAnotherClicked unlocks them again after a paid
        /// pick.
        /// </summary>
        private void DisableNotOpenedGiftButtons()
        {
            foreach (var btn in giftButtons.Where(btn => !_buttonRewardsOpened.Select(x => x.Key).Contains(btn.index)))
            {
                btn.ButtonAnimator.gameObject.GetComponent<Button>().interactable = false;
                btn.ButtonAnimator.ResetTrigger("Normal");
                btn.ButtonAnimator.SetTrigger("Disabled");
            }
        }

        /// <summary>
        /// Ends picking. On a normal day, fake dress items may first be spread over the unopened
        /// boxes. Then each unopened box plays a fake open after a random delay of up to half a
        /// second. On a special day, the remaining special items are shown in order on the
        /// remaining buttons.
        /// </summary>
        public void OnImDoneButtonClicked()
        {
            _doneClicked = true;
            boxContentHelpText.text = dailyBonusConfigModel.GetComeBackHelpText();
            collectButtons.PickMoreOrDoneButtonsTransform.gameObject.SetActive(false);
            collectButtons.CollectButtonTransform.gameObject.SetActive(true);
            if (_daySpecialItems.Count == 0) //normal day - insert fake items
            {
                InsertFakeUnopenedGifts();
            }

            // The next special item to show follows the ones already opened.
            int index = _buttonRewardsOpened.Count;
            
            PlayFakeSound();
            foreach (var btn in giftButtons.Where(btn => !_buttonRewardsOpened.Select(x => x.Key).Contains(btn.index)))
            {
                if (_daySpecialItems.Count != 0)
                {
                    LoadButtonGraphics(btn.index, _daySpecialItems, index);
                    index++;
                }
                // Copied into a local so each delayed callback keeps its own button index.
                int giftIndex = btn.index;
                LeanTween.delayedCall(Random.Range(0, 0.5f), () =>{
                    PlayOpenGiftButtonAnimations(giftIndex, true, true);
                    giftButtons[giftIndex].BtnOnTransform.GetComponent<Animator>().SetTrigger("Disabled");
                    
                });
            }
        }

        /// <summary>
        /// Puts greyed fake dress items on unopened non-dress boxes, so the revealed board holds
        /// between the configured minimum and maximum number of fashion items.
        /// </summary>
        private void InsertFakeUnopenedGifts()
        {
            //check what needs to reach in the end
            var minFashionItemsAmount = dailyBonusConfigModel.GetMinAmountFashionItems();
            var maxFashionItemsAmount = dailyBonusConfigModel.GetMaxAmountFashionItems();
            var prizeFashionItemsAmount = _dailyItems.Where(x => x.type == "DressItem").Count();

            //get not opened yet
            var unchosenAmount = _dailyItems.Count - _buttonRewardsOpened.Count;
            var unopenedFashionItems = _dailyItems.Where(x => x.type == "DressItem" && !_buttonRewardsOpened.Select(r => r.Key).Contains(_dailyItems.IndexOf(x)));
            var unopenedFashionCount = unopenedFashionItems.Count();
            
            
            //add as much as needed
            var targetCount = Random.Range(minFashionItemsAmount, maxFashionItemsAmount + 1); //Random between limits (min incl, max excl) - due to doc, data includes +1
            // If the real daily list already holds that many dress items, nothing is faked.
            if (prizeFashionItemsAmount >= targetCount)
            {
                return;
            }

            // Limited by the unopened boxes that do not already hold a dress item, which is
            // exactly the number of buttons in unusedButtons. Example: 8 items, 3 opened, 1
            // unopened dress, 2 dress in total, target 4 gives min(5 - 1, 4 - 2) = 2.
            var neededAmount = Mathf.Min(unchosenAmount - unopenedFashionCount,
                targetCount - prizeFashionItemsAmount); //make sure to stay in count limits
            var fakeFashionItems = dailyGiftPoolConfigModel.GetFakeRandomDressItemsForLevel(neededAmount,
                playerStateModel.GetState().level, _dailyItems.Where(x => x.type == "DressItem").ToList());
            
            // Candidate buttons are unopened and not already showing a real dress item.
            var unusedButtons = giftButtons.Where(x => !_buttonRewardsOpened.Select(y => y.Key).Contains(x.index) &&
                                                       _dailyItems[x.index].type != "DressItem").ToList();
            foreach (var fakeItem in fakeFashionItems) //DailyGiftPoolConfigData
            {
                var randomIndex = Random.Range(0, unusedButtons.Count);
                var randomButton = unusedButtons[randomIndex];
                //mark prefabs for this button
                randomButton.PrizeIconTransform.gameObject.SetActive(fakeItem.type != "DressItem");
                randomButton.DressImageTransform.gameObject.SetActive(fakeItem.type == "DressItem");
                if (fakeItem.type == "DressItem")
                {
                    OutfitItemConfigData itemConfig = outfitItemConfigModel.GetConfigById(fakeItem.itemId);
                    GameObject itemGraphics = GameApplication.Instance.AssetManager.GetResource<GameObject>(itemConfig.itemProperty.GetAssetThumb());
                    SetButtonItem(itemGraphics, randomButton, true);
                }
                else
                {
                    LoadButtonGraphics(randomButton.index, new List<DailyGiftPoolConfigData>(){fakeItem}, 0);
                }

                // Removing the chosen button stops two fakes from landing on the same box.
                unusedButtons.RemoveAt(randomIndex);
            }
        }

        /// <summary>
        /// Charges diamonds for one more pick at the price for the current open count. The charge
        /// is held as a pending diamond reward, which is dropped when a box is opened and refunded
        /// if the modal closes first. If the player cannot afford it, the store opens and the boxes
        /// stay locked.
        /// </summary>
        public void OnOpenAnotherClicked()
        {
            CostData giftAmount = new CostData
            {
                type = "Diamonds",
                value = dailyBonusConfigModel.GetAnotherGiftPriceForIndex(_buttonRewardsOpened.Count)
            };
            
            // The affordability check runs before DecreaseCost, so a failed check deducts nothing.
            if (currencyStateModel.CanPlayerAffordCost(giftAmount))
            {
                currencyStateModel.DecreaseCost(giftAmount);
                var rewardData = new RewardItemData();
                rewardData.type = "Diamonds";
                rewardData.value = giftAmount.value;
                pendingRewardsStateModel.AddRewards(new List<RewardItemData>(){rewardData});
                // The pendingId read here is the one on rewardData after AddRewards has taken it.
                _unusedOpenAnotherPendingId = rewardData.pendingId;
                _unusedOpenAnotherValue = giftAmount;
            }
            else
            {
                openStoreSignal.Dispatch(new OpenStoreData("Diamonds", "OpenAnother", string.Empty, string.Empty));
                return;
            }
            
            //unlock buttons again
            foreach (var btn in giftButtons.Where(x => !_buttonRewardsOpened.Select(r => r.Key).Contains(x.index)))
            {
                btn.ButtonAnimator.gameObject.GetComponent<Button>().interactable = true;
                btn.ButtonAnimator.ResetTrigger("Disabled");
                btn.ButtonAnimator.SetTrigger("Normal");
            }

            // The choice buttons stay hidden until the next open brings them back.
            collectButtons.gameObject.SetActive(false);
          
        }

        protected override void OnReturnToForeground()
        {
            base.OnReturnToForeground();
            SetDayProgressBar();
        }

        /// <summary>
        /// Plays the pickup animation for each opened reward. A paid pick that was never used is
        /// then handed to RetrieveReward, and its diamonds are added back.
        /// </summary>
        protected override void OnModalCloseComplete()
        {
            base.OnModalCloseComplete();
            innerPopUpHideHudElementsSignal.Dispatch(false, this.gameObject.tag);
            GiveRewards();
            if (_unusedOpenAnotherPendingId != -1)
            {
                pendingRewardsStateModel.RetrieveReward(_unusedOpenAnotherPendingId);
                _unusedOpenAnotherPendingId = -1;
                currencyStateModel.IncreaseDiamonds(_unusedOpenAnotherValue.value);
                _unusedOpenAnotherValue = null;
            }
        }
        
        /// <summary>
        /// On the final day, closing first opens and records every box still unopened, so no reward
        /// is lost.
        /// </summary>
        public void OnCloseClicked()
        {

            if (_dayIndex == 4) //last button of the day
            {
                foreach (var btn in giftButtons.Where(btn => !_buttonRewardsOpened.Select(x => x.Key).Contains(btn.index)))
                {
                    ShowRewardAndAddToPending(btn.index);
                }
            }
            
        }

        public void OnCollectClicked()
        {
            
            CloseModalView();
        }
        
        public void OnCollectAllDoneClicked()
        {
            
            CloseModalView();
        }

        /// <summary>
        /// Sends one pickup signal per opened box, starting from that button's position in the
        /// parent canvas.
        /// </summary>
        private void GiveRewards()
        {
            Canvas uiCanvas = GetComponentInParent<Canvas>();
            foreach (var item in _buttonRewardsOpened)
            {
                popPickupRewardsSignal.Dispatch(new PickupRewardData(new List<RewardItemData> {item.Value}, giftButtons[item.Key].transform.position, true, uiCanvas));
            }
        }

        /// <summary>
        /// The guard stops a second click from recording the same boxes again, since Dictionary.Add
        /// would throw on a repeated key. Each box opens after a random delay of up to 0.5 seconds.
        /// The done button appears at 2 seconds, after the last of them.
        /// </summary>
        public void OnCollectAllClicked()
        {
            if (_collectAllStarted)
            {
                return;
            }
            _collectAllStarted = true;
            collectButtons.CollectAllButtonTransform.gameObject.SetActive(false);
            foreach (var btn in giftButtons.Where(btn => !_buttonRewardsOpened.Select(x => x.Key).Contains(btn.index)))
            {
                int giftIndex = btn.index;
                LeanTween.delayedCall(Random.Range(0, 0.5f), () => ShowRewardAndAddToPending(giftIndex, false));
            }

            LeanTween.delayedCall(2, () => collectButtons.CollectAllDoneButtonTransform.gameObject.SetActive(true));
        }
        
        /// <summary>
        /// Only handles the back button when the close button is visible. It runs the close logic
        /// first, so final-day rewards are recorded before closing.
        /// </summary>
        public override bool HandleBackButtonPress()
        {
            if (HasCloseButton())
            {
                OnCloseClicked();
                CloseModalView();
                return true;
            }

            return false;
        }
    }
}
