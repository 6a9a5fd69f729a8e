/*
 * Tutorial step that asks for a user name. It listens for completion and opens the name dialog. It
 * then stores the chosen name on the player model and ends the step.
 */
namespace TabTale.CityGirl {
    // =======================================================================
    public class TutorialChooseUserNameCommand : TutorialStepCommand {
        [Inject] public OpenChooseUserNameDialogSignal openChooseUserNameDialogSignal { get; set; }
        [Inject] public ChooseUserNameCompleteSignal chooseUserNameCompleteSignal { get; set; }
        [Inject] public PlayerStateModel playerStateModel {get; set;}

        public override void DoExecute() {
            base.DoExecute();

            // The listener is added before the dialog opens, so a completion dispatched during
            // opening is still caught.
            chooseUserNameCompleteSignal.AddListener(OnChooseUserNameComplete);
            openChooseUserNameDialogSignal.Dispatch();
        }

        private void OnChooseUserNameComplete(string userName) {
            chooseUserNameCompleteSignal.RemoveListener(OnChooseUserNameComplete);

            playerStateModel.SetName(userName);
            ExecuteFinalStep();
        }

        /// <summary>
        /// The name handler is also dropped here in case no name was ever chosen.
        /// </summary>
        protected override void RemoveListeners() {
            base.RemoveListeners();

            chooseUserNameCompleteSignal.RemoveListener(OnChooseUserNameComplete);
        }
    }
}
