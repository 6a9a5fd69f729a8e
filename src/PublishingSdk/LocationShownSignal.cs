using strange.extensions.signal.impl;

namespace TabTale.PublishingSdk
{
	/// <summary>
	/// Carries the name of the ad location that was shown.
	/// </summary>
	public class LocationShownSignal : Signal<string>
	{
	}
}
