/*
 * Shows a level-up modal whose contents are filled each time the attached AppModalView raises
 * OpenEvent. On open it reads the player's level and pending dialog rewards, fills the reward and
 * unlocked-item lists, sets the title, level number and congratulation text, and shows the
 * tutorial hand during FTUE. Collect dispatches the pending rewards as a pickup, clears them from
 * player state and closes the panel. While open it listens for scene loads: after Collect a load
 * completes the close, otherwise the panel replays its open trigger and reopens. The scene-load
 * listener is added on each open and removed when the close completes.
 */
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LevelUpPanelView : BaseModalView
    {
        [Header("Components")]
        public LevelUpUnlockedItemsListView unlockedItemsListView;
        public RewardBoxesListView rewardsList;
        public TutorialHand hand;
        
        [Header("UI")]
        public Text uiTitleTextFront;
        public Text uiTitleTextBack;
        public Text uiLevelText;
        public Image uiLevelIcon;
        public Text uiLevelUpCongratsText;
        public Button collectBtn;
        
        /// <summary>
        /// AppModalView on the same GameObject; its OpenEvent drives OnLevelUpOpen, and
        /// SceneReloaded reopens through it.
        /// </summary>
        private AppModalView _modal;
        private int _level;
        /// <summary>
        /// Set by OnCollectClick and reset on every open; SceneReloaded uses it to choose between
        /// finishing the close and reopening the panel.
        /// </summary>
        private bool _forceClose;
    
        [Inject] public LevelConfigModel levelConfigModel { get; set; }
        [Inject] public PlayerStateModel playerStateModel { get; set; }
        [Inject] public SceneConfigModel sceneConfigModel { get; set; }
        [Inject] public MakeupItemConfigModel makeupItemConfigModel { get; set; }
        [Inject] public OutfitItemConfigModel outfitItemConfigModel { get; set; }
        [Inject] public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }
        [Inject] public TutorialStateModel tutorialStateModel { get; set; }
        [Inject] public SceneLoadedSignal sceneLoadedSignal { get; set; }
        protected override void Awake()
        {
            // Assigned before base.Awake so that _modal is already set when AddListeners
            // subscribes to its OpenEvent.
            _modal = GetComponent<AppModalView>();
            base.Awake();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            _modal.OpenEvent += OnLevelUpOpen;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            _modal.OpenEvent -= OnLevelUpOpen;
        }

        private void OnLevelUpOpen()
        {
            _forceClose = false;
            // Paired with the RemoveListener in OnModalCloseComplete, so SceneReloaded is only
            // subscribed between an open and the end of its close.
            sceneLoadedSignal.AddListener(SceneReloaded);

            var playerState = playerStateModel.GetState();
            _level = playerState.level;
            // The list shown here is the same pendingDialogReward field that GiveReward later
            // dispatches and clears.
            rewardsList.SetItems(playerState.pendingDialogReward);
            unlockedItemsListView.SetItems(GetUnlockedItemsList());
            SetTitle();
            SetLevelTextAndIcon();
            // Re-enabled because OnCollectClick disables the button and the same panel can be
            // opened again.
            collectBtn.interactable = true;
            ToggleHand(true);
        }

        private void ToggleHand(bool show)
        {
            // Outside the "FTUE" tutorial the hand is left as it is, for both show and hide.
            if (tutorialStateModel.IsTutorialInProgress("FTUE"))
            {
                if (show)
                {
                    hand.Show(1);
                }
                else
                {
                    hand.Hide();
                }
            }
        }

        private void SetTitle()
        {
            // The front and back title texts get the same string.
            string levelTextSuffix = "Level Up!";
            
            uiTitleTextBack.text = levelTextSuffix;
            uiTitleTextFront.text = levelTextSuffix;
        }

        private void SetLevelTextAndIcon()
        {
            uiLevelIcon.gameObject.SetActive(true);
            uiLevelText.text = _level.ToString();
            // The congratulation text comes from the config of the level read in OnLevelUpOpen.
            uiLevelUpCongratsText.text = levelConfigModel.GetLevelConfig(_level).levelUpText;
        }

        public void OnCollectClick()
        {
            // Set before the rewards are dispatched, so any scene load that arrives while the
            // panel is closing ends in ForceCloseModal rather than a reopen.
            _forceClose = true;
            // Blocks a second collect, and with it a second reward dispatch, until the next open.
            collectBtn.interactable = false;
            ToggleHand(false);

            GiveReward();
            Close();
        }


        /// <summary>
        /// Handler for SceneLoadedSignal. After Collect it finishes the close; otherwise it fires
        /// the Animator "open" trigger again and reopens the modal.
        /// </summary>
        private void SceneReloaded(string scenename)
        {
            if (_forceClose)
            {
                ForceCloseModal();
            }
            else
            {
                GetComponent<Animator>().SetTrigger("open");
                _modal.Open();
            }
        }

        private void ForceCloseModal()
        {
            // Completes the close through _appModalView directly, so OnModalCloseComplete runs and
            // removes the scene-load listener.
            _appModalView.OnCloseComplete();
        }

        protected override void OnModalCloseComplete()
        {
            sceneLoadedSignal.RemoveListener(SceneReloaded);
        }

        private void GiveReward()
        {
            PlayerStateData playerState = playerStateModel.GetState();
            List<RewardItemData> pendingDialogRewards = playerState.pendingDialogReward;
            // When there are no pending rewards, nothing is dispatched or cleared, but
            // OnCollectClick still closes the panel.
            if (pendingDialogRewards == null)
            {
                return;
            }
            // The pickup starts at the collect button's world position and uses the parent canvas.
            givePickupRewardsSignal.Dispatch(new PickupRewardData(pendingDialogRewards, collectBtn.transform.position, true, GetComponentInParent<Canvas>()));
            // Cleared only after the dispatch, so the signal receives the list before the state is
            // emptied.
            playerStateModel.ClearPendingDialog();
        }

        private void Close()
        {
            CloseModalView();
        }

        /// <summary>
        /// Adds at most one entry per category, in a fixed order: Building, Shop, Makeup, Outfit,
        /// then Energy. The counts are only tested against zero, so three new shops still give a
        /// single Shop entry.
        /// </summary>
        private List<UnlockedItemData> GetUnlockedItemsList()
        {
            // The flag pair (false, true) is counted as buildings and (true, false) as shops,
            // matching the entry types added below.
            int buildingsCount = sceneConfigModel.CountNewUnlockedItemsByLevel(_level, false, true);
            int shopsCount = sceneConfigModel.CountNewUnlockedItemsByLevel(_level, true, false);
            int makeupCount = makeupItemConfigModel.CountNewUnlockedItemsByLevel(_level);
            int outfitCount = outfitItemConfigModel.CountNewUnlockedItemsByLevel(_level);
            
            List<UnlockedItemData> result = new List<UnlockedItemData>();
            if (buildingsCount > 0)
            {
                result.Add(new UnlockedItemData(UnlockedItemData.UnlockedItemType.Building));
            }
            if (shopsCount > 0)
            {
                result.Add(new UnlockedItemData(UnlockedItemData.UnlockedItemType.Shop));
            }
            if (makeupCount > 0)
            {
                result.Add(new UnlockedItemData(UnlockedItemData.UnlockedItemType.Makeup));
            }
            if (outfitCount > 0)
            {
                result.Add(new UnlockedItemData(UnlockedItemData.UnlockedItemType.Outfit));
            }

            // Level 1 has no previous level to compare against. For example, if maxEnergy is 30 at
            // level 4 and 25 at level 3, an Energy entry with the text "30" is added; an equal or
            // lower value adds nothing.
            if (_level > 1)
            {
                int curMaxEnergy = levelConfigModel.GetLevelConfig(_level).maxEnergy;
                int prevMaxEnergy = levelConfigModel.GetLevelConfig(_level - 1).maxEnergy;
                if (curMaxEnergy > prevMaxEnergy)
                {
                    result.Add(new UnlockedItemData(UnlockedItemData.UnlockedItemType.Energy, curMaxEnergy.ToString()));
                }
            }
            
            return result;
        }
        /// <summary>
        /// With no close button, the collect button is the only way to close the panel.
        /// </summary>
        protected override bool HasCloseButton()
        {
            return false;
        }
    }
}
