
/*
 * Runs a tutorial conversation in the skill scene. It shows a tooltip, starts the conversation
 * configured by the step's target, and can show a hand on the collapsed conversation. Expanding it
 * hides these and shows an answer hand 2.5 seconds later. Completing it starts the SkillTutorialId
 * skill (default Fitness) and finishes the step.
 */
namespace TabTale.CityGirl {
	public class TutorialSkillConversationCommand : TutorialStepCommand {
		public TutorialSkillConversationCommand () {

		}

		#region Dependencies
		[Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
		[Inject]
		public SkillStateModel skillStateModel { get; set; }
		#endregion
		#region Members
        private SkillControllerView _skillControllerView;
		#endregion
		public override void DoExecute () {
			base.DoExecute ();

			_skillControllerView = UnityEngine.Object.FindObjectOfType<SkillControllerView> ();
			ShowTooltip();

			PrepareConversation();
			if (tutorialStepData.showHelpHand)
				ShowHand(TutorialHand.Location.ConversationCollapsed);
		}

		void PrepareConversation ()
		{
			_conversationController.ExpandEvent += OnConversationExpand;
			ConversationConfigData conversationConfig = conversationConfigModel.GetConfig(tutorialStepData.target, true);
			_conversationController.DoConversation(conversationConfig, null);
		}

		void OnConversationExpand ()
		{
			HideTooltip();
			HideActiveHand();
			LeanTween.delayedCall(_handManager.gameObject, 2.5f , () => ShowHand(TutorialHand.Location.ConversationAnswer));
			// Subscribed only on expansion, so a conversation completing without being expanded
			// does not finish the step.
			_conversationController.OnConversationCompleteEvent += HandleOnConversationCompleteEvent;
		}

		void HandleOnConversationCompleteEvent (string result)
        {
			// Unsubscribes first so a repeated completion event cannot start the skill and finish
			// the step twice.
			_conversationController.OnConversationCompleteEvent -= HandleOnConversationCompleteEvent;

            string skillId = generalParameterConfigModel.GetString("SkillTutorialId", "Fitness");
            _skillControllerView.StartSkill(skillId);

			ExecuteFinalStep();
		}

		protected override void RemoveListeners () {
			base.RemoveListeners ();
			_conversationController.ExpandEvent -= OnConversationExpand;
			_conversationController.OnConversationCompleteEvent -= HandleOnConversationCompleteEvent;
		}
	}
}
