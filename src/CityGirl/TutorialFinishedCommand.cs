/*
 * Runs when the tutorial ends. It asks the mission state model for the mission currently on call
 * and, if there is one, dispatches a mission notification for it; with none it does nothing.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
    public class TutorialFinishedCommand : Command
    {
        [Inject]
        public MissionStateModel missionStateModel { get; set; }

        [Inject]
        public MissionNotificationSignal missionNotificationSignal { get; set; }

        public TutorialFinishedCommand()
        {
        }

        public override void Execute()
        {
            MissionData data = missionStateModel.GetMissionOnCall();
            if (data != null)
            {
                missionNotificationSignal.Dispatch(data);
            }
        }        
    }
}
