/*
 * Serializable saved state for the player's five currencies, two hard and three soft, plus a list
 * of party costs waiting to be refunded, stored under "currencyState". GetQuantity maps a type
 * name to its field, and Clone copies all values into a new object.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public class CurrencyStateData : IStateData
    {
        /* hard currency */
        public int cash;
        public int diamonds;

        /* soft currency */
        public int educationPoints;
        public int fitnessPoints;
        public int socialPoints;

        /// <summary>
        /// Costs recorded here are paid back to the player when the currency model initialises, and
        /// then the list is cleared.
        /// </summary>
        public List<CostData> pendingPartyRefunds = new List<CostData>();
        
        public string GetStateName()
        {
            return "currencyState";
        }

        public string ToLogString()
        {
            string text = "{ ";

            // Each pending refund is written with its ToString followed by a comma.
            text += "cash=" + cash + " diamonds=" + diamonds +
                " education=" + educationPoints + " fitness=" + fitnessPoints +
                " social=" + socialPoints + " pendingPartyRefunds=" +
                (pendingPartyRefunds != null ? pendingPartyRefunds.Aggregate(string.Empty, (log, next) => log +next.ToString() + ", ") : "no items");

            return text + " }";
        }

        public IStateData Clone()
        {
            CurrencyStateData state = new CurrencyStateData();
            state.cash = cash;
            state.diamonds = diamonds;
            state.fitnessPoints = fitnessPoints;
            state.socialPoints = socialPoints;
            state.educationPoints = educationPoints;
            // The refund list is copied, so changing the clone leaves this state as it was.
            state.pendingPartyRefunds = pendingPartyRefunds != null ? new List<CostData>(pendingPartyRefunds) : null;

            return state;
        }

        public int GetQuantity(string type)
        {
            if (type == "Cash")
            {
                return cash;
            }
            else if (type == "Diamonds")
            {
                return diamonds;
            }
            else if (type == "EducationPoints")
            {
                return educationPoints;
            }
            else if (type == "FitnessPoints")
            {
                return fitnessPoints;
            }
            else if (type == "SocialPoints")
            {
                return socialPoints;
            }

            // Type names must match exactly, including case; any other name, such as a collectible
            // id, yields 0.
            return 0;
        }
    }
}
