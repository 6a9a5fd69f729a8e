/*
 * Shows a countdown to the player's first owned party. The view refreshes on registration, when a
 * notification animation finishes and when the phone closes. Each refresh reads the party model
 * again.
 */
using System.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class MiniPhonePartyTimerView : GameView
	{
		[Inject]
		public PartyInvitationSharedModel partyInvitationModel{ get; set; }
		
		[Inject]
		public PhoneCloseCompleteSignal phoneCloseCompleteSignal{ get; set; }
		
		[Inject]
		public NotificaitonAnimationDone notificationAnimationDoneSignal{ get; set; }
		
		public TimeToPartyView timeToPartyView;

		protected override void OnRegister()
		{
			base.OnRegister();
			// Refreshes immediately so the timer reflects the model before any signal fires.
			UpdateTimerView();
			notificationAnimationDoneSignal.AddListener(UpdateTimerView);
			phoneCloseCompleteSignal.AddListener(OnPhoneClose);	
		}

		protected override void OnUnRegister()
		{
			phoneCloseCompleteSignal.RemoveListener(OnPhoneClose);	
			notificationAnimationDoneSignal.RemoveListener(UpdateTimerView);
			base.OnUnRegister();
		}

		void OnPhoneClose()
		{
			UpdateTimerView();
		}

		void OnEnable()
		{
		}

		/// <summary>
		/// The timer stays visible only when the model exists, has an owned party and the first
		/// party has a non-empty dueDate, which starts the countdown. A party without a due date is
		/// shown and then hidden within the same call.
		/// </summary>
		public void UpdateTimerView()
		{
			if (partyInvitationModel == null)
			{
				HideTimerView();
			}
			else
			{
				var ownedParties = partyInvitationModel.GetOwnedParties();
				var firstParty = ownedParties.FirstOrDefault();
				if (firstParty == null)
				{
					HideTimerView();
				}
				else
				{
					ShowTimerView();
					if (!string.IsNullOrEmpty(firstParty.dueDate))
					{						
						timeToPartyView.StartTimer(firstParty.dueDate, null);
					}
					else
					{
						HideTimerView();
					}
				}
			}
		}

		public void HideTimerView()
		{
			timeToPartyView.gameObject.SetActive(false);
		}

		void ShowTimerView()
		{
			timeToPartyView.gameObject.SetActive(true);
		}

	}
}
