/*
 * Parameterless signal, fitting OpenDailyGiftPanelCommand, which injects no payload.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class OpenDailyGiftPanelSignal : Signal
	{
	}
}
