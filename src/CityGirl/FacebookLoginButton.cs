using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Facebook login button. A tap asks to connect to Facebook; the look follows the login state,
	/// through UpdateUIBeforeLogin and UpdateUIAfterLogin, on start and after every login result.
	/// </summary>
	public class FacebookLoginButton : GameView
	{
		[Inject]
		public ISocialNetworkService socialNetworkService { get; set; }

		[Inject]
		public SocialNetworkLoginCompletedSignal loginCompletedSignal { get; set; }

		[Inject]
		public ConnectToFacebookSignal connectToFacebookSignal { get; set; }

		public Button loginBtn;

		protected override void Start()
		{
			base.Start();
			UpdateUI();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			if (loginBtn != null)
				loginBtn.onClick.AddListener(OnLoginClick);
			loginCompletedSignal.AddListener(OnLoginCompleted);
		}

		protected override void RemoveListeners()
		{
			if (loginBtn != null)
				loginBtn.onClick.RemoveListener(OnLoginClick);
			loginCompletedSignal.RemoveListener(OnLoginCompleted);
			base.RemoveListeners();
		}

		public void OnLoginClick()
		{
			connectToFacebookSignal.Dispatch();
		}

		private void OnLoginCompleted(SocialLoginResult result, string userId)
		{
			UpdateUI();
		}

		private void UpdateUI()
		{
			if (socialNetworkService.IsLoggedIn)
				UpdateUIAfterLogin();
			else
				UpdateUIBeforeLogin();
		}

		protected virtual void UpdateUIAfterLogin()
		{
		}

		protected virtual void UpdateUIBeforeLogin()
		{
		}
	}
}
