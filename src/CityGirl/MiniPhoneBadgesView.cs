/*
 * Keeps a count badge on the mini phone current for one source chosen by badgeType: pending friend
 * notifications, accessible parties or pending party invitations. The count is taken once on
 * registration and again each time the phone-close-complete or notification-animation-done signal
 * fires; Party badges also refresh on the party badge update signal. Each refresh asks the
 * matching injected model for the current number, shows the badge with that number when it is
 * positive and hides it otherwise. Listeners are removed on unregistration under the same
 * badgeType test used to add them.
 */
using strange.extensions.command.impl;
using System;
using TabTale.Monetization;
using strange.extensions.injector.api;
using strange.extensions.command.api;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using TabTale;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

//// Generator '_File_Header.cs'
using UnityEngine;
using System.Linq;
using System;

//// Generator '_File_Footer.cs'

//// Template '_UXML_UserScript.cs'
namespace TabTale.CityGirl
{
    public class MiniPhoneBadgesView : GameView
    {
        /*Package import:    'TabTale', */
        /*Import:            'TabTale.DataProviders', */
        /*Import:            'System', */
        /*Import:            'TabTale.Monetization', */
        /*Import:            'UnityEngine', */
        /*Import:            'System.Collections', */
        /*Namespace:         'TabTale.CityGirl', */
        #region Dependencies
        
        	
        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }
        
        [Inject]
        public PhoneCloseCompleteSignal phoneCloseCompleteSignal { get; set; }

        [Inject]
        public PartyBadgeUpdateSignal partyBadgeUpdateSignal { get; set; }

        [Inject]
        public NotificaitonAnimationDone animationDoneSignal { get; set; }
        
        [Inject]
        public PartyInvitationSharedModel partyInvitationModel { get; set; }

        /// <summary>
        /// Selects which injected model GetPendingNotificationCount reads; only Party subscribes to
        /// partyBadgeUpdateSignal.
        /// </summary>
        public enum BadgeType
        {
            Friend,
            Party,
            PartyInvitation
        }

        public BadgeType badgeType;

        public GameObject badge;
        
        public Text badgeCountText;

        private int pendingNotificationsCount;

        protected override void OnRegister()
        {
            base.OnRegister();

            // Counting before subscribing makes the badge correct from the start instead of
            // waiting for the first signal.
            RefreshNotificationCount();
            phoneCloseCompleteSignal.AddListener(RefreshNotificationCount);
            animationDoneSignal.AddListener(RefreshNotificationCount);

            if (badgeType == BadgeType.Party)
            {
                partyBadgeUpdateSignal.AddListener(RefreshNotificationCount);
            }
        }

        protected override void OnUnRegister()
        {
            phoneCloseCompleteSignal.RemoveListener(RefreshNotificationCount);
            animationDoneSignal.RemoveListener(RefreshNotificationCount);

            // Mirrors the OnRegister test so the party listener is removed only where it was
            // added.
            if (badgeType == BadgeType.Party)
            {
                partyBadgeUpdateSignal.RemoveListener(RefreshNotificationCount);
            }

            base.OnUnRegister();
        }

        #endregion

        public void RefreshNotificationCount()
        {
            pendingNotificationsCount = GetPendingNotificationCount();

            // A count of zero hides the badge and leaves its text untouched; for example, a count
            // of 3 shows the badge with the text "3".
            if (pendingNotificationsCount > 0)
            {
                badge.SetActive(true);
                badgeCountText.text = pendingNotificationsCount.ToString();
            }
            else
            {
                badge.SetActive(false);
            }
        }

        private int GetPendingNotificationCount()
        {
            var ret = 0;
            // Any badgeType outside the three cases leaves ret at 0, which hides the badge.
            switch (badgeType)
            {
                case BadgeType.Friend:
                    ret = relationSharedModel.GetPendingNotificationsCount();
                    break;
                case BadgeType.Party:
                    // Party badges count the parties the model reports as accessible, using LINQ
                    // Count on the returned sequence.
                    ret = partyInvitationModel.GetAccessibleParties().Count();
                    break;
                case BadgeType.PartyInvitation:
                    ret = partyInvitationModel.GetPendingInvitesCount();
                    break;
            }
            return ret;
        }
    }
}
