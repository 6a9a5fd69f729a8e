/*
 * A popup that places itself beside a world point, shows the party result and the style rewards,
 * and animates a dial to the style meter progress. The winner gets a collect button that
 * dispatches the rewards for pickup. Anyone else gets a close button and only sees the configured
 * rewards. Both buttons raise OnCloseEvent and then hide the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using TabTale;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    public class FashionMeterView : GameView
    {
        public RectTransform dial;
        public RewardBoxView[] rewardBoxs;
        public Text wonText;
        public GameObject closeBtn;
        public GameObject collectBtnPanel;

        [Inject] public PartyService partyService { get; set; }
        [Inject] public RewardConfigModel rewardConfigModel { get; set; }

        [Inject] public PendingRewardsStateModel pendingRewardsStateModel { get; set; }
        [Inject] public PopPickupRewardsSignal popPickupRewardsSignal { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
        }

        public event Action OnCloseEvent = () => { };

        public float rotateAnimSec = 6.0f;
        private IList<RewardItemData> _rewards;

        /// <summary>
        /// showLeft picks the pivot. Pivot x 1 puts the panel's right edge at the point so the
        /// panel extends left, and pivot 0 extends it right. In both cases the local y is then
        /// reset to 0, so only the point's x is kept, after it is converted into the parent's local
        /// space.
        /// </summary>
        public void Show(bool showLeft, Vector3 position)
        {
            gameObject.SetActive(true);
            var thisRect = transform as RectTransform;
            var parentRect = transform.parent as RectTransform;
            position = parentRect.InverseTransformPoint(position);
            position.z = 0;
            if (showLeft)
            {
                thisRect.SetPivotX(1);
                transform.localPosition = position;
                thisRect.SetLocalPosition(new Vector2(thisRect.localPosition.x, 0));
            }
            else
            {
                thisRect.SetPivotX(0);               
                transform.localPosition = position;
                thisRect.SetLocalPosition(new Vector2(thisRect.localPosition.x, 0));

            }

            if (partyService.DidIWin())
            {
                
                wonText.text = "You won:";
                collectBtnPanel.SetActive(true);
                closeBtn.SetActive(false);
                 // Only the winner's rewards are created through the pending rewards model; the
                 // loser's list is read from the reward config for display.
                 _rewards = pendingRewardsStateModel.CreateRewards("PartyStyle");
            }
            else
            {
                wonText.text = partyService.PartyWinner.name + " won:";
                collectBtnPanel.SetActive(false);
                closeBtn.SetActive(true);
                _rewards = rewardConfigModel.GetReward("PartyStyle");
            }

            // Fills one box per reward in order and hides every remaining box; for example, 2
            // rewards and 3 boxes leave the third box hidden.
            int i = 0;
            for (i = 0; i < _rewards.Count; ++i)
            {
                rewardBoxs[i].SetData(_rewards[i]);
            }
            for (; i < rewardBoxs.Length; ++i)
            {
                rewardBoxs[i].gameObject.SetActive(false);
            }
            // The dial starts at 50 degrees. After a 1 second delay it tweens over rotateAnimSec
            // with an angle of -100 × StyleMeterProgress, for example -50 at a progress of 0.5.
            dial.rotation = Quaternion.Euler(0, 0, 50);
            LeanTween.rotate(dial, -100 * partyService.StyleMeterProgress, rotateAnimSec).setEase(LeanTweenType.easeOutQuart).setDelay(1);
            
        }

        public void OnCloseClick()
        {
            OnCloseEvent();
            gameObject.SetActive(false);
        }

        public void OnCollectClick()
        {
            OnCloseEvent();
            // The collect panel's world position is sent along with the rewards in the pickup
            // data.
            popPickupRewardsSignal.Dispatch(new PickupRewardData(_rewards, collectBtnPanel.transform.position, false));
            gameObject.SetActive(false);
        }
    }
}
