/*
 * Empty subclass of TutorialStepSignal that gives the reload-scene step its own signal type.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialStepReloadSceneSignal : TutorialStepSignal
    {
        public TutorialStepReloadSceneSignal()
        {
        }
    }
}
