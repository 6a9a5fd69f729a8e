/*
 * Tutorial conversation step that puts the player's name into the dialogue. It loads the
 * conversation config for the step target and replaces each "#PlayerName#" in every line's text
 * with the name from the player state. Then it starts the conversation. With help hands enabled, a
 * hand points at the collapsed conversation and, after the first expand, at the answer. The step
 * finishes when the conversation completes.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialPlayerNameConversationCommand : TutorialStepCommand
    {
        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        public TutorialPlayerNameConversationCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            PrepareConversation();

            if (tutorialStepData.showHelpHand)
                ShowHand(TutorialHand.Location.ConversationCollapsed);
        }

        private void PrepareConversation()
        {
            _conversationController.OnConversationCompleteEvent += HandleOnConversationCompleteEvent;
            _conversationController.ExpandEvent += HandleOnConversationClickedEvent;

            var config = conversationConfigModel.GetConfig(tutorialStepData.target);

            string playerName = playerStateModel.GetState().name;

            foreach (ConversationItemData line in config.lines)
            {
                // The replacement writes back into the config's line objects before DoConversation
                // receives the config.
                line.text = line.text.Replace("#PlayerName#", playerName);
            }

            _conversationController.DoConversation(config);
        }

        private void HandleOnConversationClickedEvent()
        {
            // The expand handler removes itself, so the answer hand is shown only on the first
            // expand.
            _conversationController.ExpandEvent -= HandleOnConversationClickedEvent;
            if(tutorialStepData.showHelpHand)
                ShowHand(TutorialHand.Location.ConversationAnswer);
        }

        private void HandleOnConversationCompleteEvent(string obj)
        {
            _conversationController.OnConversationCompleteEvent -= HandleOnConversationCompleteEvent;
            ExecuteFinalStep();
        }
    }
}
