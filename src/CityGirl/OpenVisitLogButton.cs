/*
 * Controls the button that opens the visit log or a phone screen. Start calls RefreshView, which
 * hides the button while the first tutorial, the party wizard or the party tutorial is active, and
 * otherwise calls Show, which locks or unlocks it by VisitService.CanVisit. Party start hides the
 * button, party end and cancel show it, and the tutorial-finished signal reruns RefreshView.
 * OnClick chooses a destination from the tutorial state and the counts in the shared models.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class OpenVisitLogButton : GameView
    {
        public PendingVisitsView pendingView;
        [Inject]
        public OpenVisitsLogSignal openVisitsLogSignal { get; set; }

        [Inject]
        public VisitSharedModel visitSharedModel { get; set; }

        [Inject]
        public OpenPhoneSignal openPhoneSignal { get; set; }

        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public StartPartySetupSignal partyStartedSignal { get; set; }

        [Inject]
        public CancelPartySetupSignal partyCancelSignal { get; set; }
        [Inject]
        public EndPartySetupSignal partyEndedSignal { get; set; }
        [Inject]
        public TutorialFinishedSignal tutorialFinishedSignal { get; set; }
        [Inject]
        public TogglePartyButtonSignal togglePartyButtonSignal { get; set; }
        [Inject]
        public PartyCreateService partyCreateService { get; set; }
        [Inject]
        public VisitService visitService { get; set; }

        [Inject]
        public SfxChannel sfxChannel { get; set; }
        [Inject]
        public GlobalSounds globalSounds { get; set; }
        /// <summary>
        /// Hide and Show change visibility and input through this group instead of deactivating the
        /// object, so the listeners stay registered.
        /// </summary>
        public CanvasGroup canvasGroup;
        public Button button;
        public GameObject lockTooltip;

        protected override void Start()
        {
            base.Start();
            RefreshView();
        }

        /// <summary>
        /// The checks run in order and the first match hides the button; Show runs only when none
        /// of the three states is active.
        /// </summary>
        private void RefreshView()
        {
            if (tutorialStateModel.IsFirstTutorialActive)
            {
                Hide();
                return;
            }
            if (partyCreateService.IsPartyWizardActive)
            {
                Hide();
                return;
            }
            if (tutorialStateModel.IsPartyTutorialActive)
            {
                Hide();
                return;
            }
            Show();
        }
        void Hide()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            // Without this an invisible button would still catch raycasts meant for whatever lies
            // behind it.
            canvasGroup.blocksRaycasts = false;
        }
        public void Show()
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
            // Show always re-evaluates the lock, so a Show after a party ends also picks up any
            // change in CanVisit.
            ToggleEnabled(visitService.CanVisit());
        }
        void ToggleEnabled(bool enabled)
        {
            // When CanVisit is false the pending badge is hidden, the button stops taking input
            // and its click sound becomes the locked sound; when true all three are reversed.
            pendingView.gameObject.SetActive(enabled);
            if (enabled == false)
            {
                button.interactable = false;
                GetComponent<PointerClickSound>().sound = globalSounds.lockedSnd;
            }
            else
            {
                button.interactable = true;
                GetComponent<PointerClickSound>().sound = globalSounds.tapSnd;
            }
        }
        void OnTutorialEnded(string tutorialId)
        {
            RefreshView();
        }
        void OnPartyButtonToggled(bool showCreatePartyButton)
        {
            RefreshView();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            partyStartedSignal.AddListener(PartyStarted);
            partyEndedSignal.AddListener(PartyStopped);
            partyCancelSignal.AddListener(PartyStopped);
            tutorialFinishedSignal.AddListener(OnTutorialEnded);
        }

        
        protected override void RemoveListeners()
        {
            partyStartedSignal.RemoveListener(PartyStarted);
            partyEndedSignal.RemoveListener(PartyStopped);
            partyCancelSignal.RemoveListener(PartyStopped);
            tutorialFinishedSignal.RemoveListener(OnTutorialEnded);
            base.RemoveListeners();
        }
        void PartyStarted(bool fromExtra)
        {
            Hide();
        }
        /// <summary>
        /// Both the end and cancel signals land here; it calls Show directly, so the tutorial and
        /// wizard checks in RefreshView are not re-run.
        /// </summary>
        void PartyStopped()
        {
            Show();
        }
        public void OnClick()
        {
            // For a locked button, OnClick shows the tooltip, plays the locked sound and schedules
            // the tooltip to hide after three seconds, with the delay tied to this gameObject.
            if (!button.interactable)
            {
                lockTooltip.SetActiveSafe(true);
                sfxChannel.Play(globalSounds.lockedSnd);
                LeanTween.delayedCall(gameObject, 3, () =>
                {
                    lockTooltip.SetActiveSafe(false);
                });
                return;
            }
            // During the Visit tutorial the phone always opens on MyGirls, whatever the pending or
            // shared counts are.
            if (tutorialStateModel.IsTutorialInProgress("Visit"))
            {
                openPhoneSignal.Dispatch(PhoneModalView.Screens.MyGirls);
                return;
            }
            // Otherwise pending visits take priority and open the log; with none, the phone opens
            // on MyGirls if any relation is shared, or on NoFriends when the shared count is not
            // positive.
            if (visitSharedModel.GetPendingVisitsCount() > 0)
            {
                openVisitsLogSignal.Dispatch();
            } else if (relationSharedModel.GetSharedCount() > 0)
            {
                openPhoneSignal.Dispatch(PhoneModalView.Screens.MyGirls);
            }
            else
            {
                openPhoneSignal.Dispatch(PhoneModalView.Screens.NoFriends);
            }
        }

    }
}
