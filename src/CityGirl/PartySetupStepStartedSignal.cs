/*
 * Carries the step type whose button should open; every step button reacts to it.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class PartySetupStepStartedSignal : Signal<PartyStepType>
	{
	}
}
