/*
 * Empty subclass of TutorialStepSignal that gives the go-visit step its own signal type.
 */
namespace TabTale.CityGirl
{
    public class TutorialGoVisitSignal : TutorialStepSignal
    {
        public TutorialGoVisitSignal()
        {
        }
    }
}
