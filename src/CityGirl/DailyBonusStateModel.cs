/*
 * Decides when the daily gift and its tutorial may appear and records collections in
 * DailyBonusStateData. Date checks go through NewDayUtil on the stored date string, and tutorial
 * rules go through the injected tutorial model. Every setter saves straight away.
 */
using System;

namespace TabTale.CityGirl
{
    public class DailyBonusStateModel : StateModel<DailyBonusStateData>
    {
        [Inject]
        public ServerTimeService serverTime { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public DailyBonusConfigModel dailyBonusConfigModel { get; set; }

        public bool CanStartDailyBonusTutorial()
        {
            // Check current tutorial
            if (tutorialStateModel.IsAnyTutorialActive)
                return false;

            // Check if the tutorial was previously watched
            if (tutorialStateModel.IsDailyGiftTutorialComplete())
                return false;

            // Check session
            int minSessionCount = dailyBonusConfigModel.GetDailyBonusTutorialMinSession();

            // The tutorial may start only once the session count reaches the configured minimum; a
            // minimum of 3 allows session 3 onward.
            return SessionCount.GetSessionCount() >= minSessionCount;
        }

        public string GetDailyBonusTutorialMissionId()
        {
            return dailyBonusConfigModel.GetDailyBonusTutorialMissionId();
        }

        public bool IsTimeForGift()
        {
            // An empty stored date always counts as time for a gift.
            return _data.lastBonusDate.IsNullOrEmpty() || NewDayUtil.IsNewDay(_data.lastBonusDate, false);
        }

        public bool CanShowDailyGiftInHud()
        {
            // The HUD entry also needs the tutorial finished, no tutorial running and at least the
            // second session.
            return IsTimeForGift() && tutorialStateModel.IsDailyGiftTutorialComplete() && !tutorialStateModel.IsAnyTutorialActive && SessionCount.GetSessionCount() > 1;
        }

        public bool IsNextDay()
        {
            return NewDayUtil.IsNewDay(_data.lastBonusDate, true);
        }

        public void SetLastGiftCollectDate()
        {
            // Stores the start of today from server time, not the exact moment of collection.
            _data.lastBonusDate = serverTime.GetTodayStart();
            Save();
        }

        public int GetDayIndex()
        {
            return _data.dayIndex;
        }

        public int GetTotalDayIndex()
        {
            return _data.totalDayIndex;
        }

        public void IncrementDayIndex()
        {
            _data.dayIndex++;
            _data.totalDayIndex++;

            // The cycle position runs 0 to 4 and wraps. From 4 it becomes 5 and is reset to 0,
            // while the total keeps counting, e.g. 6 to 7.
            if (_data.dayIndex > 4)
                ResetDayIndex();

            Save();
        }

        public void ResetDayIndex()
        {
            _data.dayIndex = 0;
            Save();
        }
        public void DecrementLastGiftCollectDate()
        {
            try
            {
                // Moves the stored date back one day and writes it in round-trip "o" format with
                // an all-zero fraction of seconds removed. A parse failure is shown through
                // DebugLoadingView instead of being thrown.
                _data.lastBonusDate = DateTime.Parse(_data.lastBonusDate).AddDays(-1).ToString("o").Replace(".0000000", string.Empty);
                Save();
            }
            catch(Exception e)
            {
                DebugLoadingView.SetError("Debug::DecrementLastGiftCollectDate:" + e.Message);
            }
        }
        public void SetTotalDays(int days)
        {
            _data.totalDayIndex = days;
            Save();
        }
    }
}
