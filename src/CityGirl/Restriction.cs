/*
 * String keys for restriction kinds, covering level bounds, rank and four skill stats.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class Restriction
	{
		/// <summary>
		/// Each key names a kind of restriction as a plain string constant.
		/// </summary>
		public const string Level = "Level";
		public const string MaxLevel = "MaxLevel";
		public const string Rank = "Rank";
		public const string Creativity = "Creativity";
		public const string Performing = "Performing";
		public const string Dancing = "Dancing";
		public const string Fitness = "Fitness";
	}

	
}
