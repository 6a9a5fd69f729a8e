/*
 * Tutorial step that waits for the player to move to another scene. It shows help and the tooltip,
 * places the hand according to scene and target, and ends when the target scene loads.
 */
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class TutorialChangeSceneCommand : TutorialStepCommand {
        [Inject] public SceneLoadedSignal sceneLoadedSignal { get; set; }

        public override void DoExecute() {
            base.DoExecute();

            ShowHelpConversation();
            ShowTooltip();

            var currentScene = tutorialStepData.scene;

            // In the Mall the hand points to navigation only when the target is Map, and to the
            // shop otherwise. Every other scene uses navigation.
            switch (currentScene) {
                case "Mall":
                    if (tutorialStepData.target == "Map") {
                        ShowHand(TutorialHand.Location.Navigation);
                    } else {
                        ShowHand(TutorialHand.Location.Shop);
                    }
                    break;
                default:
                    ShowHand(TutorialHand.Location.Navigation);
                    break;
            }

            sceneLoadedSignal.AddListener(OnSceneLoaded);
        }

        private void OnSceneLoaded(string loadedScene) {
            // Loads of any other scene are ignored, and the listener stays attached.
            if (loadedScene == tutorialStepData.target) {
                sceneLoadedSignal.RemoveListener(OnSceneLoaded);

                ExecuteFinalStep();
            }
        }
    }
}
