/*
 * Empty subclass of TutorialStepSignal that gives the party-outfit step its own signal type.
 */
namespace TabTale.CityGirl
{
    public class TutorialStepPartyOutfitSignal : TutorialStepSignal
    {
        public TutorialStepPartyOutfitSignal()
        {
        }
    }
}
