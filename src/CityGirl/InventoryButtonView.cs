/*
 * Hides the inventory button during party setup and restores it when setup ends or is cancelled.
 * Both end and cancel share one handler.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class InventoryButtonView : GameView
	{
        #region DI
        [Inject]
        public StartPartySetupSignal partyStartedSignal { get; set; }
        [Inject]
        public CancelPartySetupSignal partyCancelSignal { get; set; }
        [Inject]
        public EndPartySetupSignal partyEndedSignal { get; set; }
        #endregion
        #region GameView overrides
        /// <summary>
        /// The base listeners are added first and removed last, so the two methods mirror each
        /// other.
        /// </summary>
        protected override void AddListeners()
        {
            base.AddListeners();
            partyStartedSignal.AddListener(PartyStarted);
            partyEndedSignal.AddListener(PartyStopped);
            partyCancelSignal.AddListener(PartyStopped);
        }
        protected override void RemoveListeners()
        {
            partyStartedSignal.RemoveListener(PartyStarted);
            partyEndedSignal.RemoveListener(PartyStopped);
            partyCancelSignal.RemoveListener(PartyStopped);
            base.RemoveListeners();
        }
        #endregion
        #region event handling
        /// <summary>
        /// Hides the button through its CanvasGroup rather than deactivating the GameObject. Alpha
        /// 0 and disabled raycasts make it invisible and untouchable while the object stays active.
        /// GetComponent is called on each event, so a CanvasGroup must be on this object.
        /// </summary>
        void PartyStarted(bool fromExtra)
        {
            var group = GetComponent<CanvasGroup>();
            group.alpha = 0;
            group.interactable = false;
            group.blocksRaycasts = false;
        }
        /// <summary>
        /// Restores full alpha, interaction and raycast blocking, undoing PartyStarted.
        /// </summary>
        void PartyStopped()
        {
            var group = GetComponent<CanvasGroup>();
            group.alpha = 1;
            group.interactable = true;
            group.blocksRaycasts = true;
        }
        #endregion
    }
}
