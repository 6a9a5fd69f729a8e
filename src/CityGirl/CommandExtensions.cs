/*
 * Commands that run the party setup wizard by finding its views in the scene with FindObjectOfType
 * and calling them directly. Start shows the checklist and step buttons, begins previewing, and
 * hides the HUD and the party button. Cancel undoes all of that, and also cancels the setup in
 * PartyCreateService, closes the phone and moves the camera back. End does a lighter teardown. The
 * HUD signal always uses the "PartyWizard" key, with false on start and true on cancel or end, so
 * both sides must keep the same key.
 */
namespace TabTale.CityGirl {
    using UnityEngine;
    using strange.extensions.command.impl;

    public class SuggestedOutfitPanelVisibleSignal : strange.extensions.signal.impl.Signal{}

    public class CancelPartySetupCommand : Command {

        [Inject]
        public PhoneCloseSignal closeSignal{get;set;}

        [Inject]
        public PartyCreateService partyCreateService { get; set; }

        [Inject]
        public InnerPopUpHideHudElementsSignal hideHudSignal { get; set; }

        [Inject]
        public TogglePartyButtonSignal toggleButtonSignal { get; set; }

        public override void Execute() {
            PartyStepChecklistView checklistView = GameObject.FindObjectOfType<PartyStepChecklistView>();
            checklistView.ResetPartyCreation();
            checklistView.HideChecklist();

            PartyStepButtonView[] buttons = GameObject.FindObjectsOfType<PartyStepButtonView>();
            // Each step button is hidden, closed and given its layout close animation;
            // EndPartySetupCommand only hides them.
            foreach(PartyStepButtonView b in buttons) {
                b.HideButton();
                b.Close();
                b._layout.DoCloseAnim();
            }

            // Shows the party button again, reversing the false sent by StartPartySetupCommand.
            toggleButtonSignal.Dispatch(true);

            PartyPreviewView partyPreviewView = GameObject.FindObjectOfType<PartyPreviewView>();
            partyPreviewView.StopPreviewing();

            PartySetupCancelButtonView cancelButton = GameObject.FindObjectOfType<PartySetupCancelButtonView>();
            cancelButton.HideButton();

            // The one-tap button may be absent from the scene, so it is null-checked before
            // hiding.
            PartyOneTapSetupButtonView oneTapButton = GameObject.FindObjectOfType<PartyOneTapSetupButtonView>();
            if(oneTapButton != null) {
                oneTapButton.HideButton();
            }

            // Only the cancel path tells the service to cancel; EndPartySetupCommand leaves
            // PartyCreateService untouched.
            partyCreateService.CancelPartySetup();

            closeSignal.Dispatch();

            // Moves the camera along X to the local avatar's position, and only when both the
            // camera mover and the avatar are found.
            MoveCameraToPoint cam = GameObject.FindObjectOfType<MoveCameraToPoint>();
            AvatarSystem.LocalPlayerAvatar local = GameObject.FindObjectOfType<AvatarSystem.LocalPlayerAvatar>();
            if(cam != null && local != null) {
                cam.MoveCameraX(local.transform.position, false);
            }

            // Restores the HUD elements that start hid under the "PartyWizard" key.
            hideHudSignal.Dispatch(true, "PartyWizard");
        }
    }

    public class CancelPartySetupSignal : strange.extensions.signal.impl.Signal{}

    public class EndPartySetupCommand : Command {

        [Inject]
        public InnerPopUpHideHudElementsSignal hideHudSignal { get; set; }

        public override void Execute() {
            // End resets and hides the wizard views. Unlike cancel, it does not close the phone,
            // move the camera, show the party button or call the service.
            PartyStepChecklistView checklistView = GameObject.FindObjectOfType<PartyStepChecklistView>();
            checklistView.ResetPartyCreation();
            checklistView.HideChecklist();

            PartyStepButtonView[] buttons = GameObject.FindObjectsOfType<PartyStepButtonView>();
            foreach(PartyStepButtonView b in buttons) {
                b.HideButton();
            }

            PartyPreviewView partyPreviewView = GameObject.FindObjectOfType<PartyPreviewView>();
            // The preview view and the cancel button are null-checked here, so End runs even when
            // either is absent.
            if(partyPreviewView != null) {
                partyPreviewView.StopPreviewing();
            }

            PartySetupCancelButtonView cancelButton = GameObject.FindObjectOfType<PartySetupCancelButtonView>();
            if(cancelButton != null) {
                cancelButton.HideButton();
            }

            hideHudSignal.Dispatch(true, "PartyWizard");
        }
    }

    public class EndPartySetupSignal : strange.extensions.signal.impl.Signal{}

    public class PartySetupOneTapSelectedSignal : strange.extensions.signal.impl.Signal<PremadePartyConfigData>{}

    public class PartySetupStepPreviewCommand : Command {

        [Inject]
        public PartyCreateService partyCreateService { get; set; }

        [Inject]
        public EventFeatureData data { get; set; }

        public override void Execute() {
            PartyPreviewView partyPreviewView = GameObject.FindObjectOfType<PartyPreviewView>();
            // The feature type chooses the preview. Data of any other type leaves the preview
            // unchanged.
            if(data.IsOfType("Theme")) {
                partyPreviewView.PreviewTheme(data.GetConfig().id);
            }
            else if(data.IsOfType("Catering")) {
                // Catering previews also receive the service's HasTheme result, so they can differ
                // depending on whether a theme is set.
                partyPreviewView.PreviewCatering(data.GetConfig().id, partyCreateService.HasTheme());
            }
        }
    }

    public class PartySetupStepPreviewSignal : strange.extensions.signal.impl.Signal<EventFeatureData>{}

    public class StartPartySetupCommand : Command {

        [Inject]
        public bool fromExtra { get; set; }

        [Inject]
        public InnerPopUpHideHudElementsSignal hideHudSignal { get; set; }

        [Inject]
        public TogglePartyButtonSignal toggleButtonSignal { get; set; }

        public override void Execute() {
            PartyStepChecklistView checklistView = GameObject.FindObjectOfType<PartyStepChecklistView>();
            // Shows the checklist and every step button found, then starts previewing before
            // hiding the HUD and the party button.
            checklistView.ShowChecklist();

            PartyStepButtonView[] buttons = GameObject.FindObjectsOfType<PartyStepButtonView>();
            foreach(PartyStepButtonView b in buttons) {
                b.ShowButton();
            }

            PartyPreviewView partyPreviewView = GameObject.FindObjectOfType<PartyPreviewView>();
            partyPreviewView.StartPreviewing();
            hideHudSignal.Dispatch(false, "PartyWizard");
            toggleButtonSignal.Dispatch(false);
        }
    }

    public class StartPartySetupSignal : strange.extensions.signal.impl.Signal<bool>{}

    public class TogglePartyButtonCommand : Command {

        [Inject]
        public bool toggled { get; set; }

        public override void Execute() {
            PartyButtonView partyButton = GameObject.FindObjectOfType<PartyButtonView>();
            // Does nothing when no PartyButtonView is in the scene. Otherwise true shows the
            // button and false hides it.
            if(partyButton != null) {
                if(toggled) {
                    partyButton.ShowButton();
                }
                else {
                    partyButton.HideButton();
                }
            }
        }
    }

    public class TogglePartyButtonSignal : strange.extensions.signal.impl.Signal<bool>{}
}
