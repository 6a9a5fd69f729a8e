/*
 * Serializable holder of party scoring settings: correct and wrong answer counts for three cycles,
 * star thresholds and star texts, style limits and factors. GetCorrectAnswerProgress and
 * GetWrongAnswerProgress pick the per-cycle field from a cycle number. Fields with initializers
 * start at these defaults on a new instance, while the wrong-answer counts, style meter,
 * thresholds and star count start at zero.
 */
using System;
using TabTale;

namespace TabTale.CityGirl
{
    [Serializable]
    public class PartyScoreData
    {
		public int wrongAnswerCycle1;
		public int wrongAnswerCycle2;
		public int wrongAnswerCycle3;
		public float styleMeter;
        public int star1Threshold;
        public int star2Threshold;
        public int star3Threshold;
        public int partyStars;
		
		public float partyFactor = 100f;
        
        public int theme = 5;
        public int catering = 5;
        public int correctAnswerCycle1 = 2;
        public int correctAnswerCycle2 = 2;
        public int correctAnswerCycle3 = 2;
        public int maxStyle = 20;
		public float partyStyleMarginalContributionFactor = 0.5f;
        public string star0Text = string.Empty;
        public string star1Text = string.Empty;
        public string star2Text = string.Empty;
        public string star3Text = string.Empty;
        public string partyStarsText = string.Empty;
        public string partyStarsRewardId = "PartyStars0";
        public float faceoffPrize_R_factor = 1;

        /// <summary>
        /// Cycle 1 or 2 selects its own field; every other value, including 0, negatives and 4,
        /// falls through to correctAnswerCycle3, so the lookup never fails.
        /// </summary>
        public int GetCorrectAnswerProgress(int cycle)
        {
            if (cycle == 1)
            {
                return correctAnswerCycle1;
            }
            else if (cycle == 2)
            {
                return correctAnswerCycle2;
            }
            else
            {
                return correctAnswerCycle3;
            }
        }

        /// <summary>
        /// Uses the same cycle mapping as GetCorrectAnswerProgress, for example cycle 5 returns
        /// wrongAnswerCycle3.
        /// </summary>
        public int GetWrongAnswerProgress(int cycle)
        {
            if (cycle == 1)
            {
                return wrongAnswerCycle1;
            }
            else if (cycle == 2)
            {
                return wrongAnswerCycle2;
            }
            else
            {
                return wrongAnswerCycle3;
            }
        }
    }
}
