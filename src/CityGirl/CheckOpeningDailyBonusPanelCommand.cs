/*
 * Waits for the next completed scene transition-in and then, at most once per execution, opens the
 * daily gift panel if the gift tutorial is done, a gift is due and more than one session has been
 * counted. Execute retains the command so it outlives the call, and the handler releases it
 * whether or not the panel opened.
 */
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{
    internal class CheckOpeningDailyBonusPanelCommand : RetainableCommand //To trigger in scene switch
    {
        [Inject]
        public SceneTransitionInEndedSignal sceneTransitionInEndedSignal { get; set; }

        [Inject]
        public OpenDailyGiftPanelSignal openDailyGiftPanelSignal { get; set; }

        [Inject]
        public DailyBonusStateModel dailyBonusStateModel { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        public override void Execute()
        {
            base.Execute();

            Retain();
        }

        #region Event Handlers
        override protected void AddListeners()
        {
            base.AddListeners();
            sceneTransitionInEndedSignal.AddListener(SceneTransitionEnded);
        }

        void SceneTransitionEnded(string id)
        {
            // All three checks must pass, so with a session count of 1 the panel never opens, even
            // when a gift is due.
            if (tutorialStateModel.IsDailyGiftTutorialComplete() && dailyBonusStateModel.IsTimeForGift() && SessionCount.GetSessionCount() > 1)
            {
                openDailyGiftPanelSignal.Dispatch();
            }
            
            // Release runs on every transition, whatever the checks decided, so the command
            // handles exactly one transition and then stops listening.
            Release();
        }
        #endregion

        #region Clean-up
        override protected void RemoveListeners()
        {
            sceneTransitionInEndedSignal.RemoveListener(SceneTransitionEnded);
            base.RemoveListeners();
        }
        #endregion
    }
}
