/*
 * Panel that lists upcoming parties. Every time it is enabled, it rebuilds the slot list from the
 * invitation model. A go-to-party response of false rebuilds the list again, and a response of
 * true leaves it as it is.
 */
using System.Linq;

namespace TabTale.CityGirl
{
	public class UpcomingPartiesPanel : PhonePanelView
	{
		public PartySlotListView partySlotsList;

		[Inject]
		public PartyInvitationSharedModel partyModel { get; set; } 
		
		[Inject]
		public GotoPartySignalResponse gotoPartySignalResponse { get; set; }
		

		protected override void OnOpenPanel ()
		{
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();
			RefreshViews();
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();
			gotoPartySignalResponse.AddListener (OnGotoPartyResponse);
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			gotoPartySignalResponse.RemoveListener (OnGotoPartyResponse);
		}

		private void RefreshViews()
		{
			// ToList runs the model's query once, so the slot list receives a fixed list.
			var upcomingParties = partyModel.GetUpcomingParties().ToList();
			partySlotsList.SetItems(upcomingParties);
		}

		private void OnGotoPartyResponse (bool didGoToParty)
		{
			// Only a failed attempt refreshes the list.
			if(!didGoToParty)
			{
				RefreshViews();
			}
		}
	}
}
