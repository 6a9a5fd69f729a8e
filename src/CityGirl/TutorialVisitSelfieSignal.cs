/*
 * Signal type with no members beyond its TutorialStepSignal base.
 */
namespace TabTale.CityGirl
{
	public class TutorialVisitSelfieSignal : TutorialStepSignal
	{

	}
}
