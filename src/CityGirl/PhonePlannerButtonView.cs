/*
 * Phone menu button that starts locked unless the party service allows planning events. On click
 * it opens the party planner when the player owns upcoming parties, and the event screen
 * otherwise.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class PhonePlannerButtonView : PhoneMenuButtonView
    {
        [Inject]
        public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public PartyService partyService { get; set; }

        protected override void Start()
        {
            base.Start();
            ToggleLock(!partyService.CanPlanEvents);
        }
        
        public override void OnButtonClick(GameObject target)
        {
            // A locked button only plays the locked sound and opens no screen.
            if (isLocked)
            {
                PlayLockedSound();
                return;
            }
            
            // A count of zero opens the MyEvent screen instead.
            if (partyInvitationSharedModel.GetOwnedUpcomingPartiesCount() > 0)
            {
                screenManager.OpenScreen(ScreenId.PartyPlanner);
            }
            else
            {
                screenManager.OpenScreen(ScreenId.MyEvent);
            }
        }
    }
}
