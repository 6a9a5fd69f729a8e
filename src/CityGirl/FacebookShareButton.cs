using System;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Share-to-Facebook button. A tap shares at once when the player is logged in and verified;
	/// otherwise it reports ConnectingAction, logs in, and then either shares (after ReadyToShare)
	/// or reports CancelAction when the login did not succeed.
	/// </summary>
	public class FacebookShareButton : GameView
	{
		[Inject]
		public ISocialNetworkService socialNetworkService { get; set; }

		[Inject]
		public SocialNetworkLoginCompletedSignal loginCompletedSignal { get; set; }

		public Button shareBtn;

		public event Action ShareAction = delegate { };

		public event Action ConnectingAction = delegate { };

		public event Action CancelAction = delegate { };

		public event Action ReadyToShare = delegate { };

		private bool _connecting;

		protected override void AddListeners()
		{
			base.AddListeners();
			shareBtn.onClick.AddListener(OnShareClick);
			socialNetworkService.LoginAndVerifiedEvent += OnLoginAndVerified;
			loginCompletedSignal.AddListener(OnLoginCompleted);
		}

		protected override void RemoveListeners()
		{
			shareBtn.onClick.RemoveListener(OnShareClick);
			socialNetworkService.LoginAndVerifiedEvent -= OnLoginAndVerified;
			loginCompletedSignal.RemoveListener(OnLoginCompleted);
			base.RemoveListeners();
		}

		private void OnShareClick()
		{
			if (socialNetworkService.IsLoggedInAndVerified)
			{
				ShareAction();
				return;
			}

			_connecting = true;
			ConnectingAction();
			socialNetworkService.Login();
		}

		private void OnLoginAndVerified()
		{
			if (!_connecting)
				return;

			_connecting = false;
			ReadyToShare();
			ShareAction();
		}

		private void OnLoginCompleted(SocialLoginResult result, string userId)
		{
			// A successful login goes on to the server's verification, which ends in
			// OnLoginAndVerified.
			if (!_connecting || result == SocialLoginResult.Connected)
				return;

			_connecting = false;
			CancelAction();
		}
	}
}
