/*
 * Tutorial step that makes sure the player is connected to Facebook before the tutorial continues.
 * If the service already reports logged in, verified and holding friend-list permission, the step
 * finishes at once. Otherwise it opens a popup modal and waits for it to close. After the close,
 * the step either finishes or listens to three social signals (login result, server verification,
 * keep-playing choice), any of which can end it. RemoveListeners detaches the modal close handler
 * and all three signal listeners.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
    public class TutorialConnectToFacebookCommand : TutorialStepCommand
    {
        [Inject]
        public ISocialNetworkService facebookService { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }

        [Inject]
        public SocialStateModel socialStateModel { get; set; }

        [Inject]
        public SocialNetworkLoginCompletedSignal socialNetworkLoginCompletedSignal { get; set; }

        [Inject]
        public SocialNetworkServerVerificationCompleteSignal socialNetworkServerVerificationSignal { get; set; }

        [Inject]
        public KeepPlayingWithSameNetworkSignal keepPlayingWithSameNetworkSignal { get; set; }

        public TutorialConnectToFacebookCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            if (facebookService.IsLoggedInAndVerified && facebookService.HasFriendListPermission)            
                ExecuteFinalStep();            
            else            
                OpenConnectToFacebookDialog();            
        }

        private string _dialogpath = "Facebook/FacebookPopup";
        private IModalHandle dialogHandle;

        private void OpenConnectToFacebookDialog()
        {
            // The handle is kept in a field so RemoveListeners can detach the close handler if the
            // step is torn down while the popup is still open.
            dialogHandle = modalityManager.Add(new AppModalHandle<bool>(_dialogpath, false), false);
            dialogHandle.CloseCompleteEvent += HandleCloseCompleteEvent;
        }

        private void HandleCloseCompleteEvent(IModalHandle obj)
        {
            obj.CloseCompleteEvent -= HandleCloseCompleteEvent;
            // A false WaitingForSocialLogin ends the step right after the popup closes. A true one
            // defers completion to the social signals registered below.
            if (socialStateModel.WaitingForSocialLogin == false)
                ExecuteFinalStep();
            else
                RegisterToFacebookConnectEvents();
        }

        private void RegisterToFacebookConnectEvents()
        {
            socialNetworkLoginCompletedSignal.AddListener(OnFacebookLoginComplete);
            socialNetworkServerVerificationSignal.AddListener(OnFacebookConnectAuthenticated);
            keepPlayingWithSameNetworkSignal.AddListener(OnContinuePlayWithoutFacebook);
        }

        private void OnFacebookLoginComplete(SocialLoginResult result, string data)
        {
            // A Connected result does not end the step here, so after a successful login
            // completion waits for the server verification signal or the keep-playing signal.
            if (result != SocialLoginResult.Connected)            
                ExecuteFinalStep();            
        }

        private void OnFacebookConnectAuthenticated(SocialStateData.Network network, bool success)
        {
            // Finishes on Facebook verification whether success is true or false; verification for
            // other networks is ignored.
            if (network == SocialStateData.Network.Facebook)            
                ExecuteFinalStep();            
        }

        private void OnContinuePlayWithoutFacebook(ConflictData data)
        {
            ExecuteFinalStep();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            if (dialogHandle != null)
                dialogHandle.CloseCompleteEvent -= HandleCloseCompleteEvent;
            socialNetworkLoginCompletedSignal.RemoveListener(OnFacebookLoginComplete);
            socialNetworkServerVerificationSignal.RemoveListener(OnFacebookConnectAuthenticated);
            keepPlayingWithSameNetworkSignal.RemoveListener(OnContinuePlayWithoutFacebook);
        }
    }
}
