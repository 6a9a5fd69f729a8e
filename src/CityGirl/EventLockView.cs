/*
 * Shows a lock popup for an event item, with the item's first unlock restriction as the title and
 * its first unlock cost in the cost box. SetData fills both from the item's config and logs any
 * exception as a warning instead of letting it escape. The buy button is hidden when there are no
 * unlock costs. Clicking purchase sends the item id with the first cost. The view destroys its own
 * game object on any unlock response or hide signal.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class EventLockView : GameView
    {
        public RectTransform lockPopup;
        public CostBoxView costBoxView;
        public Text titleTxt;
        public GameObject buyNowButton;

        EventFeatureData _data;

        [Inject]
        public UnlockEventItemRequestSignal unlockEventItemRequestSignal { get; set; }
        [Inject]
        public UnlockEventItemResponseSignal unlockEventItemResponseSignal { get; set; }
        [Inject]
        public HideUnlockEventViewSignal HideUnlockEventViewSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            unlockEventItemResponseSignal.AddListener(OnUnlockResponse);
            HideUnlockEventViewSignal.AddListener(Hide);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            unlockEventItemResponseSignal.RemoveListener(OnUnlockResponse);
            HideUnlockEventViewSignal.RemoveListener(Hide);
        }

        /// <summary>
        /// The view hides whatever the success flag is, so a failed unlock also closes the popup.
        /// </summary>
        private void OnUnlockResponse(string id, bool success)
        {
            Hide();
        }

        public void SetData(EventFeatureData data)
        {
            _data = data;

            try
            {
                SetTitleText();
                SetCost();
            }
            catch (Exception e)
            {
                Logger.LogWarning(LoggerModules.CityGirl, string.Format("exception in EventLockView: {0}\n{1}", e.Message, e.StackTrace));
            }
        }

        private void SetCost()
        {
            var costs = _data.GetConfig().unlockCosts;            
            if (costs.IsNullOrEmpty ())
            {
                buyNowButton.SetActive(false);
            }
            else
            {
                costBoxView.SetData(costs[0]);
            }
        }

        private void SetTitleText()
        {
            var resetriction = _data.GetConfig().restrictions[0];
            // A restriction whose type reads Level and whose value is 5 gives the title "Available
            // at Level 5".
            titleTxt.text = "Available at " + resetriction.type + " " + resetriction.value;
        }

        public void Hide()
        {
            GameObject.Destroy(gameObject);
        }

        public void OnPurchaseClick()
        {
            unlockEventItemRequestSignal.Dispatch(_data.id, _data.GetConfig().unlockCosts[0]);
        }
    }

    /// <summary>
    /// This signal carries no payload, and each listening lock view destroys itself when it is
    /// dispatched.
    /// </summary>
    public class HideUnlockEventViewSignal : Signal
    {

    }
}
