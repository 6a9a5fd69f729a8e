/*
 * Tutorial step that plays a configured conversation and finishes when the conversation completes.
 * Per-step options come from the injected TutorialConversationExtraData. Complete, expand and
 * answer handlers are attached before the conversation starts, so events raised during start-up
 * reach them. Answers written as "@Command:arg" switch tutorial elements by name. Expanding can
 * leave just one answer enabled and schedule a hand over the first answer.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// autoExpand starts the conversation expanded and suppresses the collapsed-state hand and the
    /// camera move. availableAnswerIndex below 0 (default -1) keeps every answer enabled; otherwise
    /// all other answers get disabled on expand.
    /// </summary>
    public class TutorialConversationExtraData
    {
        public bool autoExpand;
        public int availableAnswerIndex;

        public TutorialConversationExtraData(bool autoExpand = false, int availableAnswerIndex = -1)
        {
            this.autoExpand = autoExpand;
            this.availableAnswerIndex = availableAnswerIndex;
        }
    }

    public class TutorialConversationCommand : TutorialStepCommand
    {
        [Inject]
        public TutorialConversationExtraData extraData { get; set; }

        public TutorialConversationCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            PrepareConversation();
            ShowConversation();
            // The collapsed-conversation hand only appears when the conversation does not open
            // already expanded.
            if (tutorialStepData.showHelpHand && extraData.autoExpand == false)
                ShowHand(TutorialHand.Location.ConversationCollapsed);
            
            ShowTooltip();
        }

        private void PrepareConversation()
        {
            _conversationController.OnConversationCompleteEvent += HandleOnConversationCompleteEvent;
            _conversationController.ExpandEvent += OnConversationExpand;
            _conversationController.ConversationAnswerEvent += _conversationController_OnConversationAnswerEvent;
        }

        private void _conversationController_OnConversationAnswerEvent(string answerResult)
        {
            // Example: "@TutorialElementHide:ScrollArrow" splits into command
            // "@TutorialElementHide" and arg "ScrollArrow". Answers without a leading "@" are
            // ignored here, and unrecognised commands fall through the switch with no effect.
            if (answerResult.StartsWith("@"))
            {
                string[] commandset = answerResult.Split(':');
                string command = commandset[0];
                string arg = commandset[1];
                switch (command)
                {
                    case "@TutorialElementEnable":
                        _elementsManager.ShowElement(arg, true);
                        break;
                    case "@TutorialElementDisable":
                        _elementsManager.ShowElement(arg, false);
                        break;
                    case "@TutorialElementHide":
                        _elementsManager.HideElement(arg);
                        break;
                }
            }
        }

        private void ShowConversation()
        {
            
            var config = conversationConfigModel.GetConfig(tutorialStepData.target);
            _conversationController.SetNPCs(config);
            _conversationController.DoConversation(config, null, extraData.autoExpand);
            // An expanded conversation keeps the camera where it is; only the collapsed start
            // moves it to the conversation.
            if (extraData.autoExpand == false)
                _conversationController.MoveCamaraToConversation();
        }

        private void OnConversationExpand()
        {
            if (tutorialStepData.showHelpHand)
            {
                ShowHandOnAnswer();
            }

            // Example: with availableAnswerIndex 1 and three answers, answers 0 and 2 are disabled
            // and only answer 1 stays usable.
            if (extraData.availableAnswerIndex >= 0)
            {
                var currentConversation = _conversationController.CurrentConversationView;
                for (int i = 0; i < currentConversation.answersList.Count; i++)
                {
                    if(i != extraData.availableAnswerIndex)
                    {
                        var answerView = currentConversation.answersList.ItemList[i];
                        answerView.Disable();
                    }
                }
            }
        }

        private void ShowHandOnAnswer()
        {
            HideActiveHand();

            // Cancels any tween still pending on the hand manager's object, such as a delayed hand
            // from an earlier expand, before maybe scheduling a new one.
            LeanTween.cancel(_handManager.gameObject);
            var conView = _conversationController.CurrentConversationView;
            // The answer hand goes on item 0 only when it is the sole answer or the one left
            // enabled, and shows after 2 seconds. In other cases no answer hand is shown.
            if (conView.answersList.Count == 1 || extraData.availableAnswerIndex == 0)
                LeanTween.delayedCall(_handManager.gameObject, 2f, () =>
               {
                   conView.answersList.ItemList[0].ShowTutorialHand();
               });
        }

        private void HandleOnConversationCompleteEvent(string obj)
        {
            _conversationController.OnConversationCompleteEvent -= HandleOnConversationCompleteEvent;
            HideTooltip();
            ExecuteFinalStep();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            _conversationController.OnConversationCompleteEvent -= HandleOnConversationCompleteEvent;
            _conversationController.ExpandEvent -= OnConversationExpand;
            _conversationController.ConversationAnswerEvent -= _conversationController_OnConversationAnswerEvent;
        }
    }
}
