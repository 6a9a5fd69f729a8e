/*
 * Runs the skill tutorial step on one action button of the skill scene. It starts the skill named
 * by the SkillTutorialId parameter (default Fitness), opens the step's target button, and shows
 * help and a hand on it. A diamond-cost action is made free with a progress reward of 10. Its
 * original price and reward are saved and restored when the progress bar fills or collection
 * completes, and either event finishes the step.
 */
using System;

namespace TabTale.CityGirl {
	public class TutorialSkillButtonCommand : TutorialStepCommand {
		public TutorialSkillButtonCommand () {

		}

		#region Dependencies
		[Inject]
		public SkillStateModel skillStateModel { get; set; }
		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
		#endregion
		#region Members
		private CostActionButtonView _actionButton;
        private SkillControllerView _skillControllerView;
        private ActionButtonStateData _action;
        private int _originalPrice;
        private int _originalReward;
        private string _skillId;
		#endregion
		public override void DoExecute () {
			base.DoExecute ();

			_skillControllerView = UnityEngine.Object.FindObjectOfType<SkillControllerView> ();
			_skillControllerView.OnCollectCompleteEvent += HandleOnCollectCompleteEvent;
			_skillControllerView.OnProgressBarFilledEvent += HandleOnProgressBarFilledEvent;

            // _skillId must be set before ShowActionButton, which looks up the action with it.
            _skillId = generalParameterConfigModel.GetString("SkillTutorialId", "Fitness");
            _skillControllerView.StartSkill(_skillId);

            ShowActionButton();
            ShowHelpConversation();

            // The hand is found as a child of the button's transform, so ShowActionButton must run
            // first; if no hand is found, none is shown.
            TutorialHand hand = _handManager.GetHandChildOfObject(_actionButton.transform);
            if (hand != null) {
                _handManager.ShowHand(hand);
            }
		}

        void HandleOnProgressBarFilledEvent ()
        {
			_skillControllerView.OnProgressBarFilledEvent -= HandleOnProgressBarFilledEvent;
            RestoreActionButton();
			ExecuteFinalStep();
		}

		void HandleOnCollectCompleteEvent ()
        {
			_skillControllerView.OnCollectCompleteEvent -= HandleOnCollectCompleteEvent;
            RestoreActionButton();
			ExecuteFinalStep();
		}

        /// <summary>
        /// Puts back the values saved in ShowActionButton; for a non-diamond cost they equal the
        /// current ones, so nothing changes.
        /// </summary>
        void RestoreActionButton ()
        {
			// reset cost and reward
            _action.SetPrice(_originalPrice);
            _action.SetProgressBarReward(_originalReward);
		}

		void ShowActionButton () {
			string targetId = tutorialStepData.target;
            _action = skillStateModel.GetAction(_skillId, targetId);

            CostData cost = _action.GetCost();
			_originalPrice = cost.value;
			_originalReward = _action.GetProgressBarReward();
			// Example: a 5-diamond action becomes price 0 with reward 10 until RestoreActionButton
			// puts back 5 and the saved reward.
			if (CostData.IsDiamonds(cost)) {
				_action.SetProgressBarReward(10);
				_action.SetPrice (0);
			}

            _actionButton = _skillControllerView.skillSceneView.ButtonById(targetId);
            _actionButton.OnOpenedEvent += HandleActionButtonOpen;

            _skillControllerView.skillSceneView.OpenActionButtonView(targetId, _action.GetCost(), _action.GetText(), null, null, _action.progress);
		}

		void HandleActionButtonOpen (ActionButtonView obj)
        {
			_actionButton.OnOpenedEvent -= HandleActionButtonOpen;
			ShowTooltip ();
			// The help conversation is hidden only when the step defines one.
			if (!tutorialStepData.helpConversationId.IsNullOrEmpty()) {
				_conversationController.CurrentConversationView.Hide ();
			}
		}

		protected override void RemoveListeners () {
			base.RemoveListeners ();
			_skillControllerView.OnCollectCompleteEvent -= HandleOnCollectCompleteEvent;
			_skillControllerView.OnProgressBarFilledEvent -= HandleOnProgressBarFilledEvent;
		}
	}
}
