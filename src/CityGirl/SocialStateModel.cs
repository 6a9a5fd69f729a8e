namespace TabTale.CityGirl
{
	/// <summary>
	/// The player's social state, and whether a social login is on its way (kept in the
	/// "WaitingForSocialLogin" pref, as FacebookService also writes it).
	/// </summary>
	public class SocialStateModel : StateModel<SocialStateData>
	{
		private const string WaitingForSocialLoginKey = "WaitingForSocialLogin";

		public bool WaitingForSocialLogin
		{
			get { return PlayerPrefs.GetValue(WaitingForSocialLoginKey, false); }
			set { PlayerPrefs.SetValue(WaitingForSocialLoginKey, value); }
		}

		public void SetFacebookId(string id)
		{
			_data.facebookId = id;
			Save();
		}

		public void SetFacebookName(string name)
		{
			_data.facebookName = name;
			Save();
		}

		public void SetFacebookMail(string mail)
		{
			_data.facebookMail = mail;
			Save();
		}
	}
}
