/*
 * Declares a Strange IoC signal whose listeners receive a bool and a string.
 */
namespace TabTale.CityGirl
{
	public class InnerPopUpHideHudElementsSignal : strange.extensions.signal.impl.Signal<bool, string> {}
}
