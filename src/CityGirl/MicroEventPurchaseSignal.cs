/*
 * Signal carrying a micro event's config data, dispatched when that event's action button
 * completes.
 */
using strange.extensions.signal.impl;
namespace TabTale.CityGirl
{
	public class MicroEventPurchaseSignal : Signal<MicroEventConfigData>
	{
	}
}
