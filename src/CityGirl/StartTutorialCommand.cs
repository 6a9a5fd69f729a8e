/*
 * Starts the tutorial whose id is injected, passing that id straight to the tutorial state model.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class StartTutorialCommand : Command {
        [Inject] public string tutorialId { get; set; }

        [Inject] public TutorialStateModel tutorialStateModel { get; set; }

        public override void Execute() {
            tutorialStateModel.StartTutorial(tutorialId);
        }
    }
}
