/*
 * Keeps a tap counter for one scene button and turns each counted tap into fill display, reward
 * pickups and events. OnClick is the entry point. DoAction, which subclasses may override, updates
 * the counter; ShowFill then sets the image, PopRewards dispatches the rewards found through the
 * injected config model, and the events run with the fill event before the complete event. Either
 * injected member may be null, in which case reward lookup or dispatch is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    /// <summary>
    /// A scene action the player taps to fill: each tap that goes through (DoAction; subclasses
    /// first charge its cost) adds one to the fill, raises OnActionFillEvent and pops the click
    /// rewards; the tap that reaches numOfClicksToFill raises OnActionCompleteEvent, pops the fill
    /// rewards and starts the fill over. Showing the button raises OnOpenedEvent.
    /// </summary>
    public class ActionButtonView : GameView
    {
        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

        [Inject]
        public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }

        public string id;
        /// <summary>
        /// Sets the taps needed per fill. With zero or less, ShowFill shows an empty image and
        /// every tap completes at once, since the count is at least 1 after the increment.
        /// </summary>
        public int numOfClicksToFill = 1;
        /// <summary>
        /// Keys into rewardConfigModel; an empty id means no rewards for that step.
        /// </summary>
        public string clickRewardId;
        public string fillRewardId;

        public Text titleText;
        public Text costText;
        public Image fillImage;

        private int _currentFill;

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event Action<ActionButtonView> OnOpenedEvent = b => { };
        public event Action<ActionButtonView> OnActionFillEvent = b => { };
        public event Action<ActionButtonView> OnActionCompleteEvent = b => { };

        public int CurrentFill
        {
            get { return _currentFill; }
            set
            {
                // Negative values are stored as 0, but there is no upper bound. A value above
                // numOfClicksToFill shows a full image until the next tap completes the fill.
                _currentFill = Mathf.Max(0, value);
                ShowFill();
            }
        }

        /// <summary>
        /// True while a fill is under way.
        /// </summary>
        public bool IsWorking
        {
            get { return _currentFill > 0; }
        }

        public IEnumerable<RewardItemData> ClickRewards
        {
            get { return GetRewards(clickRewardId); }
        }

        public IEnumerable<RewardItemData> FillRewards
        {
            get { return GetRewards(fillRewardId); }
        }

        protected virtual void OnEnable()
        {
            // Runs each time the object is enabled, not only the first time, so listeners hear
            // every reopening.
            OnOpenedEvent(this);
        }

        public void Reset()
        {
            CurrentFill = 0;
        }

        public void SetTitle(string title)
        {
            if (titleText != null)
            {
                titleText.text = title;
            }
        }

        public virtual void SetCost(int amount)
        {
            if (costText != null)
            {
                costText.text = amount.ToString();
            }
        }

        public virtual void SetCost(CostData data)
        {
            if (costText != null)
            {
                costText.text = data.value.ToString();
            }
        }

        /// <summary>
        /// The button's tap.
        /// </summary>
        public void OnClick()
        {
            // Taps on a disabled or inactive button are ignored, so no cost, fill or reward
            // happens.
            if (!isActiveAndEnabled)
            {
                return;
            }
            DoAction();
        }

        protected virtual void DoAction()
        {
            // Click rewards and the fill event come before the completion check. With
            // numOfClicksToFill 3 and a fill of 2, this tap makes 3, pops click rewards and raises
            // the fill event, then pops fill rewards, raises completion and resets to 0.
            _currentFill++;
            ShowFill();
            PopRewards(ClickRewards);
            OnActionFillEvent(this);
            if (_currentFill >= numOfClicksToFill)
            {
                PopRewards(FillRewards);
                OnActionCompleteEvent(this);
                // Reset through the property so the image is redrawn empty after completion.
                CurrentFill = 0;
            }
        }

        private IList<RewardItemData> GetRewards(string rewardId)
        {
            if (string.IsNullOrEmpty(rewardId) || rewardConfigModel == null)
            {
                return null;
            }
            return rewardConfigModel.GetReward(rewardId);
        }

        private void PopRewards(IEnumerable<RewardItemData> rewards)
        {
            if (rewards == null || givePickupRewardsSignal == null)
            {
                return;
            }
            // Copied to a list so that an empty reward set dispatches nothing; the rewards are
            // sent with the button's world position.
            var list = new List<RewardItemData>(rewards);
            if (list.Count > 0)
            {
                givePickupRewardsSignal.Dispatch(new PickupRewardData(list, transform.position));
            }
        }

        private void ShowFill()
        {
            if (fillImage != null)
            {
                // The fraction of the fill, clamped to 0..1: 2 of 4 taps gives 0.5, and the float
                // cast keeps 2/4 from becoming 0.
                fillImage.fillAmount = numOfClicksToFill > 0 ? Mathf.Clamp01((float)_currentFill / numOfClicksToFill) : 0f;
            }
        }
    }
}
