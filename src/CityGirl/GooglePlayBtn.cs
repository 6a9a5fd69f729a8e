/*
 * Button view that starts social-service sign-in and is visible only on Android while the player
 * is not authenticated. Awake sets the first visibility, the authenticate-response signal
 * (listened to only on Android) then hides or shows it, and OnClick asks the service to
 * authenticate.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class GooglePlayBtn : GameView
	{

		[Inject]
		public ISocialService socialService {get;set;}

		[Inject]
		public SocialServiceAuthenticateResponseSignal socialServiceAuthenticateSignal {get;set;}

		protected override void Awake ()
		{
			base.Awake ();
			gameObject.SetActive((Application.platform == RuntimePlatform.Android) && !socialService.IsAuthenticated);
		}
		protected override void AddListeners ()
		{
			base.AddListeners ();
			if (Application.platform == RuntimePlatform.Android ) {
				socialServiceAuthenticateSignal.AddListener (OnAuthenticate);
			}
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			if (Application.platform == RuntimePlatform.Android ) {
				socialServiceAuthenticateSignal.RemoveListener (OnAuthenticate);
			}
		}

		void OnAuthenticate(bool resualt, string id)
		{
			// A successful result hides the button, and a false result makes it visible again.
			gameObject.SetActive(!resualt);
		}

		public void OnClick()
		{
			socialService.Authenticate();
		}
	}
}
