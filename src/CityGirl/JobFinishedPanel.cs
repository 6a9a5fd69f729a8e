/*
 * Shows the result of a finished job as a number of stars, each paired with a reward toggle.
 * SetData builds three rewards for the level the job started at and resets the toggles. Once the
 * modal opens, the buttons become clickable and a coroutine lights the earned stars one by one.
 * Collecting dispatches one pickup per earned star, closes the modal and signals that the panel
 * closed; leaving the job stops the reveal and closes the modal.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    public class JobFinishedPanel : BaseModalView, IModalDataReciver<JobData> {
        #region refs
        [Header("refs")]
        public Text uiTitle;

        public Button collectBtn;

        public Button noRewardBtn;

        public GameObject failPanel;

        public GameObject rewardsBG;

        /// <summary>
        /// stars, rewardGos and starSnds are indexed in parallel by star. rewardGos therefore needs
        /// at least as many entries as stars, and at least three for the rewards from GetRewards.
        /// </summary>
        public List<GoToggle> stars;

        public List<GoRewardToggle> rewardGos;

        public List<GameObject> winParticles;

        public List<AudioClip> starSnds;
        #endregion

        #region injected

        #region models

        [Inject]
        public JobStateModel jobStateModel { get; set; }

        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }
        #endregion

        #region signals
        [Inject]
        public FinishedJobPanelClosedSignal finishedJobPanelClosedSignal { get; set; }

        [Inject]
        public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public LevelConfigModel levelConfigModel { get; set; }

        [Inject]
        public JobLeftSignal jobLeftSignal { get; set;}

        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public AnalyticsUISignal analyticsUISignal { get; set; }
        #endregion
        #endregion

        private IList<RewardItemData> _rewards;
        private JobData _data;

        protected override void AddListeners() {
            base.AddListeners();
            jobLeftSignal.AddListener (OnJobLeft);
        }

        protected override void RemoveListeners() {
            base.RemoveListeners();
            jobLeftSignal.RemoveListener (OnJobLeft);
        }

        #region IModalDataReciver
        public void SetData(JobData data) {
            _data = data;
            _rewards = GetRewards();
            // GetRewards always returns three items, so this fills the first three reward toggles.
            for(int i=0; i<_rewards.Count; i++) {
                rewardGos[i].SetData(_rewards[i]);
            }

            // Turns every star and its reward toggle off, so the reveal starts from a blank state.
            for (int i = 0; i < stars.Count; i++) {
                stars[i].IsOn = false;
                rewardGos[i].IsOn = false;
            }
            int numOfStars = jobStateModel.NumOfStars(_data);

            // The buttons stay non-interactable until OnModalOpenComplete, so neither can be
            // clicked while the modal is still opening.
            collectBtn.interactable = false;
            noRewardBtn.interactable = false;
            // Zero stars shows the fail panel and the no-reward button; any stars show the collect
            // button, the reward background and the win particles.
            collectBtn.gameObject.SetActive(numOfStars > 0);
            noRewardBtn.gameObject.SetActive(numOfStars == 0);
            failPanel.gameObject.SetActive(numOfStars == 0);

            rewardsBG.gameObject.SetActive(numOfStars > 0);
            ToggleWinParticles(numOfStars > 0);
            // The title key carries the star count; for example, 2 stars reads JobComplete2.
            uiTitle.text = textConfigModel.GetText("JobComplete" + numOfStars, string.Empty);
        }
        #endregion

        #region private methods
        protected override void OnModalOpenComplete() {
            base.OnModalOpenComplete();

            collectBtn.interactable = true;
            noRewardBtn.interactable = true;
            StartCoroutine(ShowRewardsCoro());
        }

        private void ToggleWinParticles(bool val) {
            foreach (var winP in winParticles) {
                winP.SetActive(val);
            }
        }

        private IEnumerator ShowRewardsCoro() {
            // Stars then light one at a time, 0.5 seconds apart after an initial 0.2 second wait,
            // each with its own sound. With 3 stars, the last one turns on at 1.2 seconds.
            yield return new WaitForSeconds(0.2f);

            var numOfStars = jobStateModel.NumOfStars(_data);
            for (int i = 0; i < numOfStars; i++) {
                stars[i].IsOn = true;
                rewardGos[i].IsOn = true;

                sfxChannel.Play(starSnds[i]);
                yield return new WaitForSeconds(0.5f);
            }
        }

        private IList<RewardItemData> GetRewards() {
            // The first star's reward comes from the job state model, and the second and third
            // come from reward config ids on that level. Only the first item of each reward is
            // kept.
            LevelConfigData curLevelConfig = levelConfigModel.GetLevelConfig (_data.startedAtLevel);
            IList<RewardItemData> rewards = new List<RewardItemData>();
            IList<RewardItemData> rewardItem = jobStateModel.GetStar1Reward(curLevelConfig).rewardItems;
            rewards.Add(rewardItem[0]);
            rewardItem = rewardConfigModel.GetReward(curLevelConfig.jobStar2RewardId);
            rewards.Add(rewardItem[0]);
            rewardItem = rewardConfigModel.GetReward(curLevelConfig.jobStar3RewardId);
            rewards.Add(rewardItem[0]);
            return rewards;
        }
        #endregion

        #region callbacks

        public void OnCollectClick() {
            noRewardBtn.interactable = false;
            collectBtn.interactable = false;

            var numOfStars = jobStateModel.NumOfStars(_data);
            // One pickup per earned star, each starting from that star's reward toggle position.
            for (int i = 0; i < numOfStars; i++) {
                givePickupRewardsSignal.Dispatch(new PickupRewardData(new List<RewardItemData>(){_rewards[i]},
                    rewardGos[i].transform.position, true, GetComponentInParent<Canvas>()));
            }

            _appModalView.Close();

            finishedJobPanelClosedSignal.Dispatch();
            analyticsUISignal.Dispatch(new AnalyticsUIData(_data.id, "jobFinishedPanelCollectButton", "Click"));    
        }

        //called when the player left the job - closes this modal.
        public void OnJobLeft(JobData data) {
            // Stops the star reveal so it doesn't keep running on a closing modal.
            StopAllCoroutines();
            _appModalView.Close();
        }
        #endregion

        protected override bool HasCloseButton() {
            return false;
        }
    }
}
