/*
 * Serializable settings for one action button: an id, display text, a click count, a position
 * index and an optional cost, with a log string and a copy helper.
 */
using System;

namespace TabTale.CityGirl
{
    [Serializable]
    public class ActionButtonConfigData
    {
        public string id = String.Empty;
        public string text = String.Empty;
        public int clicks;
        public int index;

        public CostData cost;

        /// <summary>
        ///     Zero-args constructor for JSON de-serialization.
        /// </summary>
        public ActionButtonConfigData()
        {
            // 4 jsonutility
        }

        public ActionButtonConfigData( string newId, string newText, int newClicks = 1, int newIndex = 0, CostData newCost = null )
        {
            id = newId;
            text = newText;
            clicks = newClicks;
            index = newIndex;

            // A null cost leaves the field null; otherwise the constructor stores the result of
            // newCost.Clone() rather than the caller's object.
            if ( newCost != null )
                cost = newCost.Clone();
        }

        public string ToLogString()
        {
            return "{ [" + index + "] id=\"" + id + "\" text=\"" + text + "\" clicks=" + clicks + "\" cost=" + cost + " }";
        }

        public ActionButtonConfigData Clone()
        {
            // Every field goes back through the full constructor, so the copy's cost is cloned
            // again instead of being shared.
            return new ActionButtonConfigData(id, text, clicks, index, cost);
        }
    }
}
