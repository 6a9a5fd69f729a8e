using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ActionButtonOpenSignal : Signal
	{
	}

	/// <summary>
	/// Asks the open store to show its buy-diamonds panel.
	/// </summary>
	public class OpenIAPPanelSignal : Signal
	{
	}

	public class PopupOpenedSignal : Signal
	{
	}
}
