/*
 * Serializable saved list of the player's event features under "eventFeatureState". ToLogString
 * writes one feature per line. Clone clones each feature, and the clones share their configs; a
 * null list gives a clone with a new empty list from the field initializer.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public class EventFeatureStateData : IStateData
    {
        public static string StateName = "eventFeatureState";

        public List<EventFeatureData> items = new List<EventFeatureData>();

        public string GetStateName()
        {
            return StateName;
        }

        public string ToLogString()
        {
            string text = "{ ";
            text += (items == null ? "no items" : items.Aggregate(string.Empty, (log, next) => log + next.ToLogString() + "\n"));
            return text + " }";
        }

        public IStateData Clone()
        {
            var state = new EventFeatureStateData();

            if (items != null)
            {
                state.items = items.Select(item => item.Clone()).ToList();
            }

            return state;
        }
    }
}
