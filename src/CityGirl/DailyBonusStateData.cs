/*
 * Serializable saved state for the daily bonus under "dailyBonusState". It holds the position in
 * the bonus cycle, a running count of bonus days and the last collection date as an ISO 8601
 * string.
 */
using System;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public class DailyBonusStateData : IStateData
    {
        public static string StateName = "dailyBonusState";

        public int dayIndex = 0;
        /// <summary>
        /// The running count starts at 1, while the cycle position starts at 0.
        /// </summary>
        public int totalDayIndex = 1;
        public string lastBonusDate = "2000-01-01T12:00:00Z";

        public string GetStateName()
        {
            return StateName;
        }

        public string ToLogString()
        {
            return "{ " + "DailyBonusState:\n" + "dayIndex: " + dayIndex + "\nlastDateReset: " + lastBonusDate + "\n }" + "totalDayIndex: " + totalDayIndex + "\n }";
        }

        public IStateData Clone()
        {
            DailyBonusStateData state = new DailyBonusStateData();
            state.dayIndex = dayIndex;
            state.lastBonusDate = lastBonusDate;
            state.totalDayIndex = totalDayIndex;
            return state;
        }
    }
}
