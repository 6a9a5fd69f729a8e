/*
 * Labels the button "Invite" when the social network reports a verified login and "Connect"
 * otherwise, refreshing on Start and on every enable. A click recommends to friends when logged
 * in; otherwise it shows the loading dialog and starts a login.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class PhoneFBInviteButton : GameView 
	{
		 
		public Text text;
	
		[Inject]
		public ISocialNetworkService socialNetwork { get; set; }

		[Inject]
		public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }

		protected override void Start()
		{
			base.Start();
			RefreshText();
		}
		
		private void RefreshText()
		{
			// With no service yet, the label keeps whatever text it already shows.
			if(socialNetwork == null)
			{
				return;
			}

			if(socialNetwork.IsLoggedInAndVerified) 
			{
				text.text = "Invite";
			}
			else
			{
				text.text = "Connect";
			}
		}

		void OnEnable()
		{
			RefreshText();
		}
		
		public void OnButtonClick()
		{
			if(socialNetwork.IsLoggedInAndVerified)
			{
				socialNetwork.RecommendToFriends();
			}
			else
			{	
				toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(true, false));
				socialNetwork.Login(null);
			}
		}
	}
}
