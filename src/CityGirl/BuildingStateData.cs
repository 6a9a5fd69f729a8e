/*
 * Stores one building's lock flags and the id and start/end strings of any sale lock. A
 * field-by-field Clone lets MapStateData hand out copies.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class BuildingStateData : IStateData
	{
		[Inject] private ServerTimeService servertime { get; set; }

		public string id;
		public bool purchaseLock;
		public bool restrictionLock;
		public string lockId;
		public string lockStart;
		public string lockEnd;

		public BuildingStateData() {}

		/// <summary>
		/// Reports only restrictionLock; purchaseLock is not considered here.
		/// </summary>
		public bool IsLocked()
		{
			return restrictionLock;
		}

		public string GetStateName()
		{
			return "mapState";
		}

		public string ToLogString()
		{
			return "{ \"" + id + "\" purchaseLock=" + purchaseLock + " restrictionLock=" + restrictionLock + "saleLock=[ \"" + lockId + "\" (lockStart=" + lockStart + " lockEnd=" + lockEnd + " ) }";
		}

		/// <summary>
		/// A sale counts as present when lockId is non-null and non-empty; the lock dates are not
		/// checked.
		/// </summary>
		public bool HasSale()
		{
			return !string.IsNullOrEmpty(lockId);
		}

		public IStateData Clone()
		{
			var clone = new BuildingStateData();
			clone.id = id;
			clone.purchaseLock = purchaseLock;
			clone.restrictionLock = restrictionLock;
			clone.lockId = lockId;
			clone.lockStart = lockStart;
			clone.lockEnd = lockEnd;
			return clone;
		}
	}
}
