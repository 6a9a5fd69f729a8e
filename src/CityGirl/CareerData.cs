/*
 * Pairs a career id with a points total, with a log string and a copy made through the
 * two-argument constructor.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class CareerData
	{
		public string id;
		public int points;

		public CareerData() {}

		public CareerData(string id, int points)
		{
			this.id = id;
			this.points = points;
		}

		public string ToLogString()
		{
			return "{ CareerData [Id=\"" + id + "\" points="+ points +"}";
		}

		public CareerData Clone()
		{
			var clone = new CareerData(id, points);
			return clone;
		}
	}
}
