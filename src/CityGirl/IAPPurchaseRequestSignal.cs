/*
 * Signal type carrying a single string argument per dispatch.
 */
using strange.extensions.signal.impl;
using TabTale;

namespace TabTale.CityGirl
{
	public class IAPPurchaseRequestSignal: Signal<string>
	{
	}
}
