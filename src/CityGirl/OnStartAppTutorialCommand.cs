/*
 * Chooses the opening scene for the tutorial. Only when the tutorial is active in the current
 * scene and also mandatory does the game initializer get the tutorial's scene. Otherwise the
 * opening scene stays as it was.
 */
using strange.extensions.command.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl {
    // =======================================================================
    public class OnStartAppTutorialCommand : Command {
        [Inject] public TutorialStateModel tutorialStateModel { get; set; }
        [Inject] public ISceneManager sceneManager { get; set; }

        public override void Execute() {
            if (tutorialStateModel.IsTutorialActiveInCurrentScene && tutorialStateModel.IsTutorialMandatory) {
                var gameInitializer = GameApplication.GameInitializer;
                gameInitializer.SetOpeningScene(tutorialStateModel.GetScene());
            }
        }
    }
}
