using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	/// <summary>
	/// True when previews were made, so the avatar goes back to the saved makeup.
	/// </summary>
	public class CustomizationPanelResetSignal : Signal<bool>
	{
	}

	/// <summary>
	/// True shows the avatar rotate control, false hides it.
	/// </summary>
	public class ShowAvatarRotateSignal : Signal<bool>
	{
	}

	public class PlayerAvatarShownSignal : Signal
	{
	}
}
