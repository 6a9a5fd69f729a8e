/*
 * Serializable record of a relation with another player, stored in the relation_shared table and
 * keyed by id. It holds profile values (name, rank, level, followers, xp, photo path), a status,
 * reward, abuse and display flags, a Facebook id and lastUpdate as a string. It implements both
 * the shared-data contract and identity matching by id.
 */
using System;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine.Assertions;

namespace TabTale.CityGirl
{
    [Serializable]
    public class RelationSharedData : ISharedData, IIdentifiable<string>
    {
        public string id;
        public string name;
        public string PhotoPath { get; set; }
        public int rank;
        public int level;
        public int followers;
        public int xp;
        public RelationStatus status;
        public bool isRewarded;
        public bool isAbused;
        public string lastUpdate;
        public bool isDisplayed;
        public string facebookId;


        #region ISharedData Impl
        public string GetTableName() { return "relation_shared"; }
        public string GetId() { return id; }
        /// <summary>
        /// The log string includes most fields, but followers and PhotoPath are left out.
        /// </summary>
        public string ToLogString()
        {
            return "{ Relation: [" + name + "] (id=" + id +
                ") rank=" + rank +
                " level=" + level +
                " xp=" + xp +
                " facebookId=" + facebookId +
                " status=" + status +
                " isRewarded=" + isRewarded +
                " isAbused=" + isAbused +
                " isDisplayed=" + isDisplayed +
                " lastUpdate=" + lastUpdate + "}";

        }
        /// <summary>
        /// Copies the listed fields into a new instance; followers and PhotoPath are not among
        /// them, so a clone has followers 0 and PhotoPath null.
        /// </summary>
        public ISharedData Clone()
        {
            var other = new RelationSharedData();
            other.id = id;
            other.name = name;
            other.rank = rank;
            other.level = level;
            other.xp = xp;
            other.status = status;
            other.isRewarded = isRewarded;
            other.isAbused = isAbused;
            other.lastUpdate = lastUpdate;
            other.facebookId = facebookId;
            other.isDisplayed = isDisplayed;
            return other;
        }
        #endregion

        #region IIdentifiable Impl
        /// <summary>
        /// Matches by ordinal string equality on id, so case matters and a null id matches only a
        /// null argument.
        /// </summary>
        public bool Identify(string other) { return GetId() == other; }
        #endregion

    }
}
