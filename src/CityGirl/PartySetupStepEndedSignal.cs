/*
 * Carries the ended step, the chosen option id (empty when a step is dismissed) and its cost.
 */
namespace TabTale.CityGirl
{
	public class PartySetupStepEndedSignal : strange.extensions.signal.impl.Signal<PartyStepType, string, CostData>
	{
	}
}
