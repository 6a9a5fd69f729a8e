/*
 * Serializable per-friend rating record stored in the rating_shared table and keyed by id. It
 * holds the score given and a lastUpdate time string.
 */
using System;
using UnityEngine.Assertions;

namespace TabTale.CityGirl
{
    [Serializable]
    public class RatingSharedData : ISharedData
    {
        public string id;
        public int score;
        public string lastUpdate = "2015-01-01T12:00:00Z";

        // ISharedData impl
        public string GetTableName() { return "rating_shared"; }
        public string GetId() { return id; }
        public string ToLogString()
        {
            return "{Rating: id=" + id +
                " score=" + score +
                " lastUpdate=" + lastUpdate + "}";

        }
        /// <summary>
        /// Copies all three fields into a new record.
        /// </summary>
        public ISharedData Clone()
        {
            var other = new RatingSharedData();
            other.id = id;
            other.score = score;
            other.lastUpdate = lastUpdate;
            return other;
        }

    }
}
