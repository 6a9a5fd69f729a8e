/*
 * End-of-party score modal. When its open animation completes, it has the party service compute
 * the star rating and end-party reward. It then fills the score texts and reward list, adds the
 * rewards to the pending rewards model, animates the stars and dispatches the Score party phase.
 * The collect button closes the modal, updates the host-party mission and dispatches the collect
 * signal with the same reward list. The leave-party signal follows once the close animation
 * finishes. No close button is offered, and OnCollectClick is the only method here that closes the
 * dialog.
 */
using System;
using System.Collections;
using System.Linq;

using strange.extensions.signal.impl;

using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TabTale.CityGirl {
    public class PartyScoreView : BaseModalView {
        [Inject]
        public PartyService                 partyService                {get;set;}

        [Inject]
        public PendingRewardsStateModel     pendingRewardsStateModel    {get;set;}
        
        [Inject]
        public MissionStateModel            missionStateModel           {get;set;}

        [Inject]
        public CollectPendingRewardsSignal  collectPendingRewardsSignal {get;set;}

        [Inject]
        public LeavePartySignal             leavePartySignal            {get;set;}

        [Inject]
        public PartyPhaseSignal             partyPhaseSignal            {get;set;}

        public GoToggle[]                   stars;
        public Text                         descriptionTxt;
        public Text                         themeFoodScoreTxt;
        public Text                         themeScoreTxt;
        public Text                         cateringScoreTxt;
        public Text                         styleScoreTxt;
        public Text                         socialScoreTxt;
        public Text                         totalScoreTxt;

        public RewardBoxesListView          rewardsList;

        /// <summary>
        /// Reward list taken from the earned score in RefreshViews and later passed to the collect
        /// signal. It stays null when there is no earned score.
        /// </summary>
        private System.Collections.Generic.IList<RewardItemData> _rewards;

        /// <summary>
        /// Star count shown instead of the real rating when the party service has no earned score.
        /// </summary>
        public int                          debugStars;

        /*============================================================================*/
        // Private Methods  
        
        private void RefreshViews() {
            // Without an earned score, no text is filled in and no rewards are recorded.
            if (partyService.EarnedScore == null) {
                return;
            }
            
            // Stars and the reward must be computed before the description text and reward items
            // below are read from the score.
            partyService.EarnedScore.CalculateScoreStars();
            partyService.SetEndPartyReward(); // calc reward
            
            descriptionTxt.text = partyService.EarnedScore.partyStarsText;

            // These three texts are optional and skipped when not assigned, while style, social
            // and total are required.
            if (themeFoodScoreTxt != null) {
                themeFoodScoreTxt.text 	= partyService.EarnedScore.themeCatering.ToString();
            }

            if (cateringScoreTxt != null) {
                cateringScoreTxt.text 	= partyService.EarnedScore.catering.ToString();
            }

            if (themeScoreTxt != null) {
                themeScoreTxt.text 		= partyService.EarnedScore.theme.ToString();
            }

            styleScoreTxt.text 		= partyService.EarnedScore.style.ToString();
            socialScoreTxt.text 	= partyService.EarnedScore.social.ToString();
            totalScoreTxt.text 		= partyService.EarnedScore.total.ToString();

            _rewards = partyService.EarnedScore.endPartyReward.rewardItems;
            // Rewards are registered as pending as soon as the dialog opens, before the player
            // presses collect.
            pendingRewardsStateModel.AddRewards(_rewards);
            rewardsList.SetItems(_rewards.ToList());
        }
        
        /*============================================================================*/
        // Protected Methods  
        
        protected override void OnModalOpenComplete() {
            base.OnModalOpenComplete();

            RefreshViews();

            if (partyService.EarnedScore == null) {
                StartCoroutine(ShowStarsCoro (debugStars));
            } else {
                StartCoroutine(ShowStarsCoro (partyService.EarnedScore.partyStars));
            }

            partyPhaseSignal.Dispatch(PartyPhase.Score);
        }
        
        protected override void OnModalCloseComplete() {
            base.OnModalCloseComplete();
            
            leavePartySignal.Dispatch();
        }
        
        private IEnumerator ShowStarsCoro(int numOfStars) {
            for (int i = 0; i < stars.Length; i++) {
                // Turns on the first numOfStars toggles and turns off the rest, 0.4 seconds apart.
                // For example, 2 stars with 3 toggles lights stars 0 and 1 and leaves star 2 off,
                // taking about 1.2 seconds.
                stars[i].IsOn = i < numOfStars;
                yield return new WaitForSeconds(0.4f);
            }
        }
        
        /*============================================================================*/
        // UI  
        
        public void OnCollectClick() {
            CloseModalView();

            missionStateModel.UpdateHostParty();
            
            collectPendingRewardsSignal.Dispatch(_rewards);
        }
        
        protected override bool HasCloseButton() {
            return false;
        }
    }
    
}
