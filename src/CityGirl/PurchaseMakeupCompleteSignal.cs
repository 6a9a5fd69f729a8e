/*
 * Signal carrying the makeup item config after a completed purchase.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.signal.impl;

	public class PurchaseMakeUpCompleteSignal : Signal<MakeupItemConfigData>{}
}
