namespace TabTale.Monetization
{
	/// <summary>
	/// The publishing SDK's ads, as the game queries them.
	/// </summary>
	public interface IMonetizationModule
	{
		/// <summary>
		/// Loaded when a rewarded ad can be shown now.
		/// </summary>
		LocationStatus QueryRewardedAdStatus();
	}
}
