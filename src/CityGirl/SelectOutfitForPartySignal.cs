/*
 * Signal with no parameters. PartyWizard has it injected but does not listen to it.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class SelectOutfitForPartySignal : Signal
	{
		
	}
}
