/*
 * Panel that fills its list with the model's recently interacted relations when it opens and turns
 * a row's invite click into an invite request. When the response signal returns an id, that row is
 * dropped from the list. Listeners are added and removed in matching pairs.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class PhoneAddGirlsView : PhonePanelView
    {
        #region Injected Properties
        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }

        [Inject]
        public RelationInviteRequestSignal inviteRequestSignal { get; set; }

        [Inject]
        public RelationInviteSignal inviteResponseSignal { get; set; }
        #endregion

        #region Members
        public PhoneAddGirlListView interactedList;
        #endregion

        #region Private Methods
   
        protected override void OnOpenPanel()
        {
            interactedList.SetItems(relationSharedModel.GetRecentInteracted());
        }

        protected override void AddListeners()
        {
            interactedList.InviteEvent += OnInviteClick;
            inviteResponseSignal.AddListener(OnInviteResponse);
        }

        protected override void RemoveListeners()
        {
            interactedList.InviteEvent -= OnInviteClick;
            inviteResponseSignal.RemoveListener(OnInviteResponse);
        }
        #endregion

        #region Event Handlers

        private void OnInviteClick(string id)
        {
            // The id travels with a false flag and a fresh PlayerStateData; the My Girls panel
            // sends the same signal with true.
            inviteRequestSignal.Dispatch(id, false, new PlayerStateData());
        }

        private void OnInviteResponse(string id)
        {
            interactedList.RemoveItemById(id, false);
        }

        #endregion
    }
}
