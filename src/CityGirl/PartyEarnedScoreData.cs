/*
 * Adds up a party's score by category, taking fixed amounts from the PartyScoreData passed to the
 * constructor, then turns the total into a 0–3 star rating with matching text. Theme and catering
 * additions also feed a combined themeCatering tally. Social changes by per-cycle answer progress,
 * and style is only set from outside. CalculateScoreStars reads the current sums, so call it after
 * the additions it should reflect.
 */
using System;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    /// <summary>
    /// This data class holds party earned score data
    /// </summary>
    [Serializable]
    public class PartyEarnedScoreData
    {
        public int theme;
        public int catering;
        /// <summary>
        /// Running sum of every theme and catering addition; total leaves it out so those points
        /// are not counted twice.
        /// </summary>
        public int themeCatering;
        public int social;
        public int style;
        /// <summary>
        /// Computed on each read, so it always reflects the latest additions.
        /// </summary>
        public int total { get { return theme + catering + social + style; } }

        public int partyStars;
        public string partyStarsText = string.Empty;

        public RewardConfigData endPartyReward;

        /// <summary>
        /// Every Add, Get and Calculate method reads this, so the instance must be built with the
        /// PartyScoreData constructor before they are called.
        /// </summary>
        private PartyScoreData scoreData;

        public int GetCorrectAnswerProgress(int cycle)
        {
            return scoreData.GetCorrectAnswerProgress(cycle);
        }

        public int GetWrongAnswerProgress(int cycle)
        {
            return scoreData.GetWrongAnswerProgress(cycle);
        }

        /// <summary>
        /// Leaves scoreData null, so only the plain public fields can be used.
        /// </summary>
        public PartyEarnedScoreData()
        {
            
        }

        public PartyEarnedScoreData(PartyScoreData data)
        {
            this.scoreData = data;
        }

        public void AddThemeScore()
        {
            theme += scoreData.theme;
            themeCatering += scoreData.theme;
        }


        public void AddCateringScore()
        {
            catering += scoreData.catering;
            themeCatering += scoreData.catering;
        }

        public void AddCorrectAnswerScore(int cycle)
        {
            social += scoreData.GetCorrectAnswerProgress(cycle);
        }

        public void AddWrongAnswerScore(int cycle)
        {
            social += scoreData.GetWrongAnswerProgress(cycle);
        }

        /// <summary>
        /// Thresholds are checked from highest to lowest, and the first one met wins. Example: with
        /// star1/2/3 thresholds 10/20/30 and a total of 25, the first test fails, the second
        /// passes, and the result is 2 stars with star2Text.
        /// </summary>
        public void CalculateScoreStars()
        {
            if (total >= scoreData.star3Threshold)
            {
                partyStars = 3;
                partyStarsText = scoreData.star3Text;
            }
            else if (total >= scoreData.star2Threshold)
            {
                partyStars = 2;
                partyStarsText= scoreData.star2Text;
            }
            else if (total >= scoreData.star1Threshold)
            {
                partyStars = 1;
                partyStarsText = scoreData.star1Text;
            }
            else
            {
                partyStars = 0;
                partyStarsText = scoreData.star0Text;
            }
        }
    }
}
