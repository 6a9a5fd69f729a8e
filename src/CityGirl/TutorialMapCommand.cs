/*
 * Tutorial step that guides the player to the map building named by the step's target. It turns on
 * the map controller's event-blocker mask and shows a spotlight on that building after half a
 * second. The step finishes once a scene whose name equals the target has loaded. Loads of any
 * other scene are ignored, and the listener stays registered until the matching one arrives.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialMapCommand : TutorialStepCommand
    {
        [Inject]
        public SceneLoadedSignal sceneLoadedSignal { get; set; }

        private TutorialMapController _tutorialMapController;

        public TutorialMapCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();

            _tutorialMapController = UnityEngine.Object.FindObjectOfType<TutorialMapController>();
            _tutorialMapController.ToggleEventBlockerMask(true);

            LeanTween.delayedCall(0.5f, ShowSpotlight);

            sceneLoadedSignal.AddListener(OnSceneLoaded);
        }

        private void ShowSpotlight()
        {
            _tutorialMapController.ShowSpotlightOnBuilding(tutorialStepData.target);
        }

        private void OnSceneLoaded(string loadedScene)
        {
            if (loadedScene == tutorialStepData.target)
            {
                sceneLoadedSignal.RemoveListener(OnSceneLoaded);
                ExecuteFinalStep();
            }
        }
    }
}
