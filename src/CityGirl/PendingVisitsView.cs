/*
 * Shows a count badge of pending visits, optionally adding visitable relations. RefreshView runs
 * on registration and again each time the visits log modal closes, and it hides the badge through
 * the canvas group's alpha when visiting is not allowed, a mandatory tutorial runs or the party
 * tutorial is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class PendingVisitsView : GameView
    {
        [Inject]
        public VisitSharedModel visitSharedModel { get; set; }
        [Inject]
        public ModalClosedSignal modalClosedSignal { get; set; }

        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }
        [Inject]
        public VisitService visitService { get; set; }

        public bool includeAvailableVisits = false;

        public Text pendingItems;
        public CanvasGroup cg;
        public GameObject noMessagesOverlay;

        protected override void OnRegister()
        {
            base.OnRegister();
            RefreshView();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            modalClosedSignal.AddListener(OnModalClosed);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            modalClosedSignal.RemoveListener(OnModalClosed);
        }

        /// <summary>
        /// Only the visits log modal, matched by its resource path, triggers a refresh; other
        /// modals are ignored.
        /// </summary>
        private void OnModalClosed(string modalId)
        {
            if (modalId == VisitsLogPanel.pathToResource)
            {
                RefreshView();
            }
        }

        public void RefreshView()
        {
            // These early returns only set alpha, leaving the count text and the overlay as they
            // were.
            if (visitService.CanVisit() == false)
            {
                cg.alpha = 0;
                return;
            }
            if (tutorialStateModel.IsTutorialMandatory)
            {
                cg.alpha = 0;
                return;
            }
            if(tutorialStateModel.IsPartyTutorialActive)
            {
                cg.alpha = 0;
                return;
            }

            int toDisplay = visitSharedModel.GetPendingVisitsCount();
            // The overlay follows pending visits alone, before visitable relations are added: with
            // 0 pending, 2 visitable and includeAvailableVisits on, the overlay shows while the
            // badge reads 2.
            noMessagesOverlay.SetActiveSafe(toDisplay == 0);

            if (includeAvailableVisits == true)
            {
                toDisplay += relationSharedModel.GetVisitableCount();
            }

            if (toDisplay > 0)
            {
                cg.alpha = 1;
                pendingItems.text = toDisplay.ToString();
            }
            else
            {
                cg.alpha = 0;
            }

        }
    }
}
