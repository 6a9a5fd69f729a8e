/*
 * Signal type for the borrow tutorial step; adds nothing to TutorialStepSignal.
 */
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
    public class TutorialBorrowSignal : TutorialStepSignal
    {
    }
}
