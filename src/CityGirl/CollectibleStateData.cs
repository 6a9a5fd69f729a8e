/*
 * Serializable saved state listing the player's collectible items as id and quantity, stored under
 * the state name "collectibleState". ToLogString joins the pairs, so items a=2 and b=5 log as "{
 * a=2 b=5}", and Clone builds a new list of cloned items.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public class CollectibleStateData : IStateData
    {
        public static string StateName = "collectibleState";

        public List<CollectibleItemData> items;        

        public string GetStateName()
        {
            return StateName;
        }

        public string ToLogString()
        {
            string text = "{"; 
            text += items == null ? " no items" : items.Aggregate(string.Empty, (log, next) => log + " " + next.id + "=" + next.quantity);
            return text + "}";
        }

        public IStateData Clone()
        {
            var state = new CollectibleStateData();
            state.items = items.Select(item => item.Clone()).ToList();
            return state;
        }
    }
}
