/*
 * Signal that carries a wizard screen value. PartyWizard listens to it to finish that screen.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class FinishWizardScreenSignal : Signal<PartyWizard.WizardScreens>
	{
		
	}
}
