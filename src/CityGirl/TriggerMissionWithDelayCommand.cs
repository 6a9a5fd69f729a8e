/*
 * Activates a mission after a delay set in the configuration, 5 seconds by default. Execute
 * schedules a LeanTween delayed call and retains the command so it outlives Execute. When the call
 * fires, TriggerMission releases the command and triggers the activation.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TriggerMissionWithDelayCommand : RetainableCommand 
    {
        [Inject] public MissionStateModel missionStateModel { get; set; }
        [Inject] public TutorialStateModel tutorialStateModel { get; set; }
        [Inject] public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
        private LTDescr _leanTweenID = null;
        public override void Execute()
        {
            int delaySeconds = generalParameterConfigModel.GetInt("MissionActivationDelaySeconds", 5);
            _leanTweenID = LeanTween.delayedCall((float)delaySeconds, TriggerMission);
            Retain();
        }

        public void TriggerMission()
        {
            Release();
            missionStateModel.TriggerMissionActivation();    
        }

        /// <summary>
        /// Releasing before the call fires cancels the pending tween, so no activation happens;
        /// clearing the handle keeps cancel from running twice.
        /// </summary>
        public override void Release()
        {
            base.Release();
            if (_leanTweenID != null)
            {
                _leanTweenID.cancel();
                _leanTweenID = null;
            }
        }

    }
}
