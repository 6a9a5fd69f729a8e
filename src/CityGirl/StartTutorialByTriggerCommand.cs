/*
 * Starts a tutorial in response to a trigger. TutorialTriggerData pairs a trigger name with a
 * target id, and both are empty by default. Execute asks the activation config for the tutorial
 * matching that pair and starts it. For the Skills tutorial it also unlocks two buildings.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class TutorialTriggerData {
        public string trigger = string.Empty;
        public string targetId = string.Empty;

        public TutorialTriggerData() {
        }

        public TutorialTriggerData(string aTrigger, string aTargetId) {
            trigger = aTrigger;
            targetId = aTargetId;
        }
    }

    public class StartTutorialByTriggerCommand : Command {
        [Inject] public TutorialTriggerData triggerData { get; set; }

        [Inject] public TutorialStateModel tutorialStateModel { get; set; }
        [Inject] public TutorialActivationConfigModel tutorialActivationConfigModel { get; set; }
        [Inject] public UnlockBuildingSignal unlockBuildingSignal { get; set; }

        public override void Execute() {
            var id = tutorialActivationConfigModel.GetTutorialForTrigger(triggerData.trigger, triggerData.targetId);
            // A null or empty id means no tutorial matches this trigger and target, so nothing
            // happens.
            if (!id.IsNullOrEmpty()) {
                tutorialStateModel.StartTutorial(id);

                // The Gym and College unlocks are dispatched only after StartTutorial has run for
                // Skills.
                if (id == "Skills") {
                    unlockBuildingSignal.Dispatch("Gym");
                    unlockBuildingSignal.Dispatch("College");
                }
            }
        }
    }
}
