/*
 * Describes one visit between a guest and a host player as a row of the "visit_shared" table. The
 * constructor sets the id to "0". VisitSharedModel saves grade and message changes only once the
 * id differs from "0".
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class VisitSharedData : ISharedData
	{
		public string id;
		public string guestId;
		public string hostId;
		public string visitDate;
		public double grade = -1; // means hasn't visited yet
		public bool isDisplayed;
		public string guestMessage;
		public string selfieURL;
		public string hostName;
		public string guestName;

		public VisitSharedData ()
		{
			id = "0";
		}

		#region ISharedData implementation
		public string GetTableName ()
		{
			return "visit_shared";
		}

		public string GetId ()
		{
			return id;
		}

		public string ToLogString ()
		{
			return "{VisitSharedData: id=" + id + "}";
		}

		/// <summary>
		/// The copy keeps the constructor's id "0", and host and guest names are not copied.
		/// </summary>
		public ISharedData Clone()
		{
			var clone = new VisitSharedData();
			clone.guestId = guestId;
			clone.hostId = hostId;
			clone.visitDate = visitDate;
			clone.grade = grade;
			clone.isDisplayed = isDisplayed;
			clone.guestMessage = guestMessage;
			clone.selfieURL = selfieURL;
			return clone;
		}
		#endregion
	}
}
