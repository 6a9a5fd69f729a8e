namespace TabTale.Monetization
{
	/// <summary>
	/// The publishing SDK's ads, as the game queries and shows them.
	/// </summary>
	public interface IMonetizationModule
	{
		/// <summary>
		/// Loaded when a rewarded ad can be shown now.
		/// </summary>
		LocationStatus QueryRewardedAdStatus();

		/// <summary>
		/// Loaded when the ad location (an interstitial, "moreApps") can be shown now.
		/// </summary>
		LocationStatus QueryLocationStatus(string location);

		void ShowLocation(string location);
	}
}
