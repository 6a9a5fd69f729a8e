using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Carries the makeup item the player agreed to buy.
	/// </summary>
	public class ApprovePurchaseSignal : Signal<MakeupItemConfigData>
	{
	}

	/// <summary>
	/// Carries the makeup item to try on the local avatar without buying it.
	/// </summary>
	public class PreviewCustomizationItemSignal : Signal<MakeupItemConfigData>
	{
	}
}
